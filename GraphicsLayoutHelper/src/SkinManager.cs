using Business.BusinessModel;
using Business.BusinessModel.Model;
using System.Drawing;

namespace GraphicsLayoutHelper
{
    /// <summary>
    /// 皮肤管理: the colour themes a map can wear. A map's skinIndex picks the theme; each skin
    /// tab (SkinTab1..4) shows the same 20 themes and differs only in layout, which
    /// GraphCanvas.ChangeSkin sets from the tab. An index outside the table wraps around.
    /// </summary>
    public static class SkinManager
    {
        // Light themes: page background, accent (root fill and border, main border, lines), tint
        // (main fill) and soft (normal border); the dark themes give every colour.
        private static readonly SkinModel[] _skins = new SkinModel[]
        {
            Light("#FFFFFF", "#2F6BB5", "#E8F1FB", "#8AB4E0"),   // 0 蓝
            Light("#FFF9F0", "#E8743B", "#FCE3D4", "#F2B28C"),   // 1 橙
            Light("#F3FAF3", "#3C9A5F", "#DCF0E2", "#8FCB9F"),   // 2 绿
            Theme("#2B2B2B", "#F0C419", "#2B2B2B", "#3E3E3E", "#F0C419", "#FFFFFF", "#2B2B2B", "#777777", "#E0E0E0", "#BBBBBB"), // 3 黑金
            Light("#F7F3FB", "#7B4FA8", "#EADCF5", "#B99AD6"),   // 4 紫
            Light("#FFFFFF", "#C8353B", "#F8DADB", "#E59194"),   // 5 红
            Light("#EEF8F8", "#178A8A", "#CFEDED", "#7CC4C4"),   // 6 青
            Theme("#1E2A3A", "#4FA3E0", "#FFFFFF", "#2C3E55", "#4FA3E0", "#FFFFFF", "#1E2A3A", "#4F6A8A", "#D8E4F0", "#4FA3E0"), // 7 深蓝
            Light("#FFF5F8", "#E05A8A", "#FBDDE8", "#F0A3BF"),   // 8 粉
            Light("#F4F4F4", "#555555", "#E0E0E0", "#AAAAAA"),   // 9 灰
            Light("#FFFDF2", "#F29D0C", "#FDEBC8", "#F7C66E"),   // 10 金黄
            Light("#F0F8FF", "#1E90FF", "#D6EBFF", "#8CC4FF"),   // 11 天蓝
            Light("#FAF5EF", "#8B5A2B", "#EADBC8", "#C4A27F"),   // 12 棕
            Light("#F7F8EE", "#6B8E23", "#E2EAC9", "#A9C172"),   // 13 橄榄
            Light("#FFFFFF", "#000000", "#FFFFFF", "#666666"),   // 14 黑白
            Theme("#263238", "#26A69A", "#FFFFFF", "#37474F", "#26A69A", "#FFFFFF", "#263238", "#546E7A", "#ECEFF1", "#80CBC4"), // 15 墨绿
            Light("#F2F3FA", "#3F51B5", "#D9DDF3", "#98A3DA"),   // 16 靛蓝
            Light("#FFF7F3", "#FF7F50", "#FFE0D4", "#FFB598"),   // 17 珊瑚
            Light("#FAFDF0", "#7CB342", "#E6F3D6", "#B5D98E"),   // 18 草绿
            Theme("#2D1B33", "#D156A0", "#FFFFFF", "#45294F", "#D156A0", "#FFFFFF", "#2D1B33", "#7A4F8A", "#F0E0F5", "#D156A0"), // 19 洋红
        };

        /// <summary>
        /// The theme for the map's skinIndex, as a new SkinModel the caller may change. A null map
        /// gets theme 0; an index past either end wraps (20 gives 0, -1 gives 19).
        /// </summary>
        public static SkinModel GetSkinModel(MapModel map)
        {
            int index = map != null ? map.skinIndex : 0;
            index %= _skins.Length;
            if (index < 0)
                index += _skins.Length;
            return Copy(_skins[index]);
        }

        private static SkinModel Light(string back, string accent, string tint, string soft)
        {
            return Theme(back, accent, "#FFFFFF", tint, accent, "#333333", "#FFFFFF", soft, "#333333", accent);
        }

        private static SkinModel Theme(string back, string root, string rootText, string main, string mainBorder,
            string mainText, string normal, string normalBorder, string normalText, string line)
        {
            SkinModel skin = new SkinModel();
            skin.backColor = ColorTranslator.FromHtml(back);
            skin.rootNodeBackColor = ColorTranslator.FromHtml(root);
            skin.rootNodeBorderColor = ColorTranslator.FromHtml(root);
            skin.rootNodeTextColor = ColorTranslator.FromHtml(rootText);
            skin.mainNodeBackColor = ColorTranslator.FromHtml(main);
            skin.mainNodeBorderColor = ColorTranslator.FromHtml(mainBorder);
            skin.mainNodeTextColor = ColorTranslator.FromHtml(mainText);
            skin.normalNodeBackColor = ColorTranslator.FromHtml(normal);
            skin.normalNodeBorderColor = ColorTranslator.FromHtml(normalBorder);
            skin.normalNodeTextColor = ColorTranslator.FromHtml(normalText);
            skin.lineColor = ColorTranslator.FromHtml(line);
            return skin;
        }

        private static SkinModel Copy(SkinModel source)
        {
            SkinModel skin = new SkinModel();
            skin.backColor = source.backColor;
            skin.rootNodeBackColor = source.rootNodeBackColor;
            skin.rootNodeBorderColor = source.rootNodeBorderColor;
            skin.rootNodeTextColor = source.rootNodeTextColor;
            skin.mainNodeBackColor = source.mainNodeBackColor;
            skin.mainNodeBorderColor = source.mainNodeBorderColor;
            skin.mainNodeTextColor = source.mainNodeTextColor;
            skin.normalNodeBackColor = source.normalNodeBackColor;
            skin.normalNodeBorderColor = source.normalNodeBorderColor;
            skin.normalNodeTextColor = source.normalNodeTextColor;
            skin.lineColor = source.lineColor;
            return skin;
        }
    }
}
