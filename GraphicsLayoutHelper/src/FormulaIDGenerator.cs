using System;

namespace GraphicsLayoutHelper
{
    /// <summary>
    /// 公式ID生成器
    /// </summary>
    public static class FormulaIDGenerator
    {
        /// <summary>
        /// A new formula id, unique across calls and runs: a GUID in its 32 hex digit form.
        /// </summary>
        public static string CreateNewFormulaID()
        {
            return Guid.NewGuid().ToString("N");
        }
    }
}
