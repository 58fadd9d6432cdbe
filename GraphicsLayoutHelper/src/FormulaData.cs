namespace GraphicsLayoutHelper
{
    /// <summary>
    /// 公式数据: what the formula editor hands to MMBaseNode.InsertFormula. An empty id means a
    /// new formula (the node gives it an id); a set id replaces the formula with that id.
    /// </summary>
    public class FormulaData
    {
        /// <summary>
        /// 公式ID
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// 公式的LaTeX文本
        /// </summary>
        public string latex { get; set; }

        /// <summary>
        /// 公式图片, as a base64 string (the same form as FormulaModel.formulaBase64).
        /// </summary>
        public string image { get; set; }
    }
}
