using Business.BusinessModel;
using Business.Enum;
using Business.JsonData;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace GraphicsLayoutHelper
{
    /// <summary>
    /// 通用工具类: menus, tooltips, fonts, colours, images, the RTF picture helpers for formulas,
    /// the image node's local picture file and the signed-in user's saved info.
    /// </summary>
    public static class Util
    {
        #region 菜单、提示
        public static MenuItem CreateMenuItem(string text, EventHandler onClick)
        {
            MenuItem item = new MenuItem(text);
            if (onClick != null)
            {
                item.Click += onClick;
            }
            return item;
        }

        public static MMMenuItem CreateMMMenuItem(string text, EventHandler onClick)
        {
            MMMenuItem item = new MMMenuItem(text);
            if (onClick != null)
            {
                item.Click += onClick;
            }
            return item;
        }

        /// <summary>
        /// Each call makes its own ToolTip; it is kept alive by the control's events, so it lives
        /// as long as the control.
        /// </summary>
        public static void AddToolTip(Control ctrl, string tip)
        {
            if (ctrl == null)
            {
                return;
            }
            ToolTip toolTip = new ToolTip();
            toolTip.SetToolTip(ctrl, tip);
        }
        #endregion

        #region 控件、字体、颜色
        /// <summary>
        /// The control's original info for PageRotateMgr, "x;y;w;h;fontSize". Without a font the
        /// size is 0, e.g. a 15 x 15 button at (3, 40) gives "3;40;15;15;0".
        /// </summary>
        public static string GetCtrlInfoStr(Control ctrl, Font font)
        {
            float fontSize = font == null ? 0 : font.Size;
            return ctrl.Location.X + ";" + ctrl.Location.Y + ";" + ctrl.Width + ";" + ctrl.Height + ";" + fontSize;
        }

        /// <summary>
        /// Gives a new node the skin's font for its type: 宋体, regular, with the layout's root,
        /// main or normal size, and 2 points smaller for a label (the same rule as the node's skin
        /// font). The size is stored unscaled; the rotate ratio is applied when the font is shown.
        /// </summary>
        public static void SetNodeFontInfo(BaseLayoutHelper layoutHelper, NodeModel nodeModel)
        {
            if (layoutHelper == null || nodeModel == null)
            {
                return;
            }
            int fontSize;
            switch (nodeModel.nodeType)
            {
                case MMNodeType.Root:
                    fontSize = layoutHelper.RootFontSize;
                    break;
                case MMNodeType.Main:
                    fontSize = layoutHelper.MainFontSize;
                    break;
                case MMNodeType.Label:
                    fontSize = layoutHelper.NormalFontSize - 2;
                    break;
                default:
                    fontSize = layoutHelper.NormalFontSize;
                    break;
            }
            nodeModel.fontname = "宋体";
            nodeModel.fontsize = fontSize;
            nodeModel.fontstyle = (int)FontStyle.Regular;
        }

        /// <summary>
        /// The node's own font, or null when it has none (no name or no size), so the caller falls
        /// back to the canvas font.
        /// </summary>
        public static Font ConvertToFont(NodeModel nodeModel)
        {
            if (nodeModel == null || string.IsNullOrEmpty(nodeModel.fontname) || nodeModel.fontsize <= 0)
            {
                return null;
            }
            return new Font(nodeModel.fontname, nodeModel.fontsize, (FontStyle)nodeModel.fontstyle);
        }

        /// <summary>
        /// The font scaled by the page's rotate ratio, e.g. 11pt at 1.5 gives 16.5pt. A ratio of 0
        /// or less leaves the font as it is.
        /// </summary>
        public static Font RotateFont(Font font, float ratio)
        {
            if (font == null || ratio <= 0)
            {
                return font;
            }
            return new Font(font.FontFamily, font.Size * ratio, font.Style, font.Unit);
        }

        /// <summary>
        /// "#RRGGBB", "#RGB" or a colour name. Throws on anything else.
        /// </summary>
        public static Color ColorFromHtmlColor(string htmlColor)
        {
            return ColorTranslator.FromHtml(htmlColor.Trim());
        }

        /// <summary>
        /// Unknown (0, the column default) is left aligned.
        /// </summary>
        public static HorizontalAlignment GetTextBoxHoriAligment(MMTextAlignment alignment)
        {
            switch (alignment)
            {
                case MMTextAlignment.Right:
                    return HorizontalAlignment.Right;
                case MMTextAlignment.Center:
                    return HorizontalAlignment.Center;
                default:
                    return HorizontalAlignment.Left;
            }
        }
        #endregion

        #region 图片
        /// <summary>
        /// Null for an empty string. A "data:image/png;base64," prefix is dropped. Throws when the
        /// text is not base64 or not an image.
        /// </summary>
        public static Image Base64StringToImage(string base64)
        {
            if (string.IsNullOrEmpty(base64))
            {
                return null;
            }
            if (base64.StartsWith("data:") && base64.IndexOf(',') >= 0)
            {
                base64 = base64.Substring(base64.IndexOf(',') + 1);
            }
            return ByteToImage(Convert.FromBase64String(base64));
        }

        /// <summary>
        /// The image as PNG bytes, the format the image node files are saved in.
        /// </summary>
        public static byte[] ImageToByte(Image image)
        {
            if (image == null)
            {
                return null;
            }
            using (MemoryStream ms = new MemoryStream())
            {
                image.Save(ms, ImageFormat.Png);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// The returned bitmap is a copy, so it does not depend on the stream staying open.
        /// </summary>
        public static Image ByteToImage(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0)
            {
                return null;
            }
            using (MemoryStream ms = new MemoryStream(bytes))
            using (Image img = Image.FromStream(ms))
            {
                return new Bitmap(img);
            }
        }

        /// <summary>
        /// Shrinks the size to fit inside max keeping its width/height ratio; a size that already
        /// fits is kept. E.g. 2000 x 1000 in 800 x 1000 gives 800 x 400.
        /// </summary>
        public static Size AdjustImageSize(int width, int height, int maxWidth, int maxHeight)
        {
            if (width <= 0 || height <= 0 || (width <= maxWidth && height <= maxHeight))
            {
                return new Size(width, height);
            }
            double scale = Math.Min((double)maxWidth / width, (double)maxHeight / height);
            return new Size((int)(width * scale), (int)(height * scale));
        }
        #endregion

        #region RTF 图片（公式）
        /*
         * A formula is a picture in the RichTextBox. Its id is kept as a bookmark around the
         * picture's group: {\*\bkmkstart MMFormula_<id>}{\pict ...}{\*\bkmkend MMFormula_<id>}.
         * Readers that do not know bookmarks skip them ({\* ...}), so the tag never shows as text.
         * In the id, '\', '{' and '}' are escaped with a backslash.
         */
        private const string FormulaTagPrefix = "MMFormula_";

        private static readonly Regex PictRegex = new Regex(@"\\pict(?![a-zA-Z])");
        private static readonly Regex FormulaTagRegex = new Regex(@"\{\\\*\\bkmkstart\s+" + FormulaTagPrefix + @"((?:\\.|[^\\{}])*)\}");
        private static readonly Regex PictSizeRegex = new Regex(@"\\(picwgoal|pichgoal|picw|pich|picscalex|picscaley)(-?\d+)");

        private static float? _screenDpi;

        /// <summary>
        /// The screen's DPI, 96 when it cannot be read (no display).
        /// </summary>
        private static float ScreenDpi
        {
            get
            {
                if (_screenDpi == null)
                {
                    try
                    {
                        using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
                        {
                            _screenDpi = g.DpiX;
                        }
                    }
                    catch (Exception)
                    {
                        _screenDpi = 96f;
                    }
                }
                return _screenDpi.Value;
            }
        }

        /// <summary>
        /// Start and end (index of the closing brace) of each {\pict ...} group, in order.
        /// </summary>
        private static List<KeyValuePair<int, int>> FindPictGroups(string rtf)
        {
            var groups = new List<KeyValuePair<int, int>>();
            if (string.IsNullOrEmpty(rtf))
            {
                return groups;
            }
            foreach (Match m in PictRegex.Matches(rtf))
            {
                int start = rtf.LastIndexOf('{', m.Index);
                if (start < 0 || (groups.Count > 0 && start <= groups[groups.Count - 1].Value))
                {
                    continue;
                }
                int depth = 0;
                for (int i = start; i < rtf.Length; i++)
                {
                    char c = rtf[i];
                    if (c == '\\')
                    {
                        i++;
                    }
                    else if (c == '{')
                    {
                        depth++;
                    }
                    else if (c == '}' && --depth == 0)
                    {
                        groups.Add(new KeyValuePair<int, int>(start, i));
                        break;
                    }
                }
            }
            return groups;
        }

        /// <summary>
        /// The shown size in pixels of every picture in the RTF. It comes from \picwgoal/\pichgoal
        /// (twips) times \picscalex/\picscaley; without a goal size, \picw/\pich are taken as
        /// pixels, or as 0.01 mm for a metafile. E.g. \picwgoal1500 at 96 DPI is 100 px wide.
        /// </summary>
        public static IList<SizeF> GetRtfAllImageSize(string rtf)
        {
            IList<SizeF> sizes = new List<SizeF>();
            float dpi = ScreenDpi;
            foreach (var group in FindPictGroups(rtf))
            {
                string pict = rtf.Substring(group.Key, group.Value - group.Key + 1);
                var values = new Dictionary<string, int>();
                foreach (Match m in PictSizeRegex.Matches(pict))
                {
                    values[m.Groups[1].Value] = int.Parse(m.Groups[2].Value);
                }
                bool metafile = pict.Contains(@"\wmetafile") || pict.Contains(@"\emfblip");
                float width = PictLength(values, "picwgoal", "picw", metafile, dpi);
                float height = PictLength(values, "pichgoal", "pich", metafile, dpi);
                int scaleX, scaleY;
                if (values.TryGetValue("picscalex", out scaleX) && scaleX > 0)
                {
                    width = width * scaleX / 100f;
                }
                if (values.TryGetValue("picscaley", out scaleY) && scaleY > 0)
                {
                    height = height * scaleY / 100f;
                }
                sizes.Add(new SizeF(width, height));
            }
            return sizes;
        }

        private static float PictLength(Dictionary<string, int> values, string goalKey, string sizeKey, bool metafile, float dpi)
        {
            int value;
            if (values.TryGetValue(goalKey, out value) && value > 0)
            {
                return value * dpi / 1440f;
            }
            if (values.TryGetValue(sizeKey, out value) && value > 0)
            {
                return metafile ? value * dpi / 2540f : value;
            }
            return 0;
        }

        /// <summary>
        /// The width in pixels of the widest picture in the RTF, 0 when it has none.
        /// </summary>
        public static float GetRtfMaxImageWidth(string rtf)
        {
            float max = 0;
            foreach (SizeF size in GetRtfAllImageSize(rtf))
            {
                max = Math.Max(max, size.Width);
            }
            return max;
        }

        /// <summary>
        /// Tags the first picture in the RTF with the formula id (see the encoding above). An RTF
        /// without a picture is left as it is.
        /// </summary>
        public static void AddIDForImageRtf(ref string rtf, string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return;
            }
            var groups = FindPictGroups(rtf);
            if (groups.Count == 0)
            {
                return;
            }
            string tag = FormulaTagPrefix + id.Replace(@"\", @"\\").Replace("{", @"\{").Replace("}", @"\}");
            int start = groups[0].Key;
            int end = groups[0].Value + 1;
            rtf = rtf.Substring(0, start) + @"{\*\bkmkstart " + tag + "}" + rtf.Substring(start, end - start)
                + @"{\*\bkmkend " + tag + "}" + rtf.Substring(end);
        }

        /// <summary>
        /// The formula id of the first tagged picture in the RTF (e.g. a selected object's
        /// SelectedRtf), or an empty string when there is none.
        /// </summary>
        public static string GetIDForImageRtf(string rtf)
        {
            if (string.IsNullOrEmpty(rtf))
            {
                return string.Empty;
            }
            Match m = FormulaTagRegex.Match(rtf);
            if (!m.Success)
            {
                return string.Empty;
            }
            string id = m.Groups[1].Value.Replace("\r", "").Replace("\n", "");
            return Regex.Replace(id, @"\\(.)", "$1").Trim();
        }

        /// <summary>
        /// Every tagged formula picture in the box with its character index. The box is copied
        /// into a scratch RichTextBox and scanned one object at a time, so its own selection does
        /// not move.
        /// </summary>
        public static List<FormulaImageItem> GetFormulaItemFromRtf(RichTextBox box)
        {
            var items = new List<FormulaImageItem>();
            string rtf = box == null ? null : box.Rtf;
            if (string.IsNullOrEmpty(rtf) || rtf.IndexOf(FormulaTagPrefix, StringComparison.Ordinal) < 0)
            {
                return items;
            }
            using (RichTextBox temp = new RichTextBox())
            {
                temp.Rtf = rtf;
                for (int i = 0; i < temp.TextLength; i++)
                {
                    temp.Select(i, 1);
                    if (temp.SelectionType == RichTextBoxSelectionTypes.Object)
                    {
                        string id = GetIDForImageRtf(temp.SelectedRtf);
                        if (!string.IsNullOrEmpty(id))
                        {
                            items.Add(new FormulaImageItem { imageID = id, location = i });
                        }
                    }
                }
            }
            return items;
        }
        #endregion

        #region 图片节点本地文件
        /// <summary>
        /// The local picture file of an image node, or an empty string when it does not exist.
        /// </summary>
        public static string GetImageNodeResFile(string identifier)
        {
            if (string.IsNullOrEmpty(identifier))
            {
                return string.Empty;
            }
            string path = Business.LocalConfigHelper.GetImageNodeResFile(identifier);
            return File.Exists(path) ? path : string.Empty;
        }

        /// <summary>
        /// The path an image node's picture is saved to, with its folder created.
        /// </summary>
        public static string CreateImageResPath(string identifier)
        {
            string path = Business.LocalConfigHelper.GetImageNodeResFile(identifier);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            return path;
        }

        /// <summary>
        /// Saves the node's current picture as its local PNG, replacing an older one. File errors
        /// are dropped; the picture stays in the node model either way.
        /// </summary>
        public static void SaveImageNodeRes(Image image, string identifier)
        {
            if (image == null || string.IsNullOrEmpty(identifier))
            {
                return;
            }
            try
            {
                File.WriteAllBytes(CreateImageResPath(identifier), ImageToByte(image));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        #endregion

        #region 用户信息
        /// <summary>
        /// The user saved in the user file (ConfigHelper.UpdateUserLog), or null when none is
        /// saved or it cannot be read.
        /// </summary>
        public static Business.User GetUserInfo()
        {
            try
            {
                string json = Common.ConfigHelper.GetUserLog();
                if (string.IsNullOrEmpty(json))
                {
                    return null;
                }
                var settings = new JsonSerializerSettings { ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor };
                return JsonConvert.DeserializeObject<Business.User>(json, settings);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The school profile saved in the user file (ConfigHelper.UpdateSchool), or null when none
        /// is saved or it cannot be read.
        /// </summary>
        public static SchoolInfoModel GetSchoolInfo()
        {
            try
            {
                string json = Common.ConfigHelper.GetSchoolInfo();
                if (string.IsNullOrEmpty(json))
                {
                    return null;
                }
                return JsonConvert.DeserializeObject<SchoolInfoModel>(json);
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion
    }
}
