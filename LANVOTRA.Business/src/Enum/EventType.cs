/*
 * Holds the display labels for tracked user actions as public static strings. Each label names a
 * screen, button or outcome in Chinese, and most use the form action-kind, where kind is 界面
 * (screen), 按钮 (button), 成功状态 (success) or 失败状态 (failure).
 */
using System;

namespace LANVOTRA.Business.Enum
{
    /// <summary>
    /// 模板视图选择-界面
    /// 选择模板-按钮
    /// 主界面-界面
    /// 新建文件夹-按钮
    /// 创建新文件-按钮
    /// 创建子图-成功状态
    /// 从云端下载-成功状态
    /// 从云端下载-失败状态
    /// 导出当前文件成功状态
    /// 截图导出-按钮
    /// 打印-成功状态
    /// 导入文件-成功状态
    /// 分享-成功状态
    /// 创建子节点-按钮
    /// 创建图片节点-按钮
    /// 创建标注节点-按钮
    /// 创建任意节点-按钮
    /// 拖动节点-调整位置成功
    /// 拖动节点-成为子节点成功
    /// 隐藏（展开）子节点-按钮
    /// 注册-成功状态
    /// 登陆-成功状态
    /// 注册-失败状态
    /// 登陆-失败状态
    /// 点击皮肤选择模板-按钮
    /// 修改字体-成功状态
    /// 帮助-按钮
    /// 点击搜索-成功状态
    /// </summary>
    public class EventType
    {
        /// <summary>
        /// All members are static, so instances carry no state; the labels are read through the
        /// type name.
        /// </summary>
        public EventType()
        {
        }
        /// <summary>
        /// The fields are neither const nor readonly, so any code can reassign a label at run time,
        /// and readers see whichever value is current when they read it.
        /// </summary>
        public static string Event_RunApp_ShowModel = "模板视图选择-界面";        
        public static string Event_ChooseModel_ClickBtn = "选择模板-按钮";        
        public static string Event_RunApp_Successed_ShowMainForm = "主界面-界面";        
        public static string Event_Create_Folder_ClickBtn = "新建文件夹-按钮";       
        public static string Event_Create_File = "创建新文件-按钮";        
        public static string Event_Create_ChildFile = "创建子图-成功状态";        
        public static string Event_DownLoad_Successed = "从云端下载-成功状态";        
        public static string Event_DownLoad_Defeat = "从云端下载-失败状态";        
        /// <summary>
        /// Unlike its neighbours, this label has no hyphen before its state part.
        /// </summary>
        public static string Event_Export_CurrFile = "导出当前文件成功状态";        
        public static string Event_Export_Screenshot = "截图导出-按钮";        
        public static string Event_Print_Sucessed = "打印-成功状态";        
        public static string Event_Import_Sucessed = "导入文件-成功状态";        
        public static string Event_Share = "分享-成功状态";        
        public static string Event_Cteate_NormalNode_ClickBtn = "创建子节点-按钮";        
        public static string Event_Cteate_ImageNode_ClickBtn = "创建图片节点-按钮";        
        public static string Event_Create_LableNode_ClickBtn = "创建标注节点-按钮";        
        public static string Event_Create_Node_ClickBtn = "创建任意节点-按钮";        
        public static string Event_DragNode_Sort_Successed = "拖动节点-调整位置成功";        
        public static string Event_DragNode_BeChild_Successed = "拖动节点-成为子节点成功";        
        /// <summary>
        /// One label covers both directions of the toggle, hiding and expanding child nodes.
        /// </summary>
        public static string Event_ExpendNode = "隐藏（展开）子节点-按钮";        
        /// <summary>
        /// Registration and sign-in each have a success label here and a matching failure label
        /// further down.
        /// </summary>
        public static string Event_Regist_Successed = "注册-成功状态";        
        public static string Event_SignIn_Successed = "登陆-成功状态";        
        public static string Event_Regist_Defeat = "注册-失败状态";        
        public static string Event_SignIn_Defeat = "登陆-失败状态";        
        public static string Event_ChangeSkin = "点击皮肤选择模板-按钮";        
        public static string Event_ChangeFont = "修改字体-成功状态";        
        public static string Event_Help_Button = "帮助-按钮";        
        public static string Event_Search = "点击搜索-成功状态";
    }
}
