/*
 * Pairs an identifier with an image path, using public fields instead of properties.
 */
namespace Business.JsonData
{
    public class ImageRecord
    {
        public string identifier;
        public string imagePath;
    }
}
