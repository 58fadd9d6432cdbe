/*
 * Holds an image's width and height as whole numbers.
 */
namespace Business.JsonData
{
    public class ImageSize
    {
        public int Width { get; set; }
        public int Height { get; set; }
    }
}
