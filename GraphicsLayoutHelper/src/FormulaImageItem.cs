namespace GraphicsLayoutHelper
{
    /// <summary>
    /// 公式图片项: a formula image found in a node's text, by its id and its character index.
    /// </summary>
    public class FormulaImageItem
    {
        /// <summary>
        /// 图片ID (the formula id tagged into the image's RTF)
        /// </summary>
        public string imageID { get; set; }

        /// <summary>
        /// 图片在文本中的位置
        /// </summary>
        public int location { get; set; }
    }
}
