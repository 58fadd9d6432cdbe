/*
 * One formula within a node: its base64 and LaTeX text plus its position. formulaId is left out of
 * JSON serialization.
 */
using Newtonsoft.Json;

namespace Business.Model
{
    public class FormulaModel
    {
        public string formulaBase64 { get; set; }

        [JsonIgnore]
        public string formulaId { get; set; }
        public string formulaLatex { get; set; }

        //公式在节点的顺序
        public int formulaLocation { get; set; }
    }
}
