using System.Windows.Forms;
using DralaTorAPP;

namespace BriraTix.FormAndCtrls
{
    /// <summary>
    /// 云端回收站提示: asks before a cloud item is moved to the cloud recycle bin, restored from it or
    /// deleted from it for good. The value is DralaTorAPP.CommandType's: 1 AddRecycle,
    /// 2 RestoreData, 3 DeleteRecycle. Yes goes on, No does nothing.
    /// </summary>
    public class RecycleAlertForm : TipFormBase
    {
        public RecycleAlertForm(int commandType)
            : base(GetTitle(commandType), GetMessage(commandType))
        {
            AddButton("确定", DialogResult.Yes);
            AddButton("取消", DialogResult.No);
        }

        private static string GetTitle(int commandType)
        {
            switch (commandType)
            {
                case (int)CommandType.AddRecycle:
                    return "删除";
                case (int)CommandType.RestoreData:
                    return "恢复";
                case (int)CommandType.DeleteRecycle:
                    return "彻底删除";
                default:
                    return "提示";
            }
        }

        private static string GetMessage(int commandType)
        {
            switch (commandType)
            {
                case (int)CommandType.AddRecycle:
                    return "确定要把它移到云端回收站吗？";
                case (int)CommandType.RestoreData:
                    return "确定要从云端回收站恢复它吗？";
                case (int)CommandType.DeleteRecycle:
                    return "彻底删除后将无法恢复，确定要删除吗？";
                default:
                    return "确定要继续吗？";
            }
        }
    }
}
