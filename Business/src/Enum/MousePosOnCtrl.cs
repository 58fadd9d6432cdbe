/*
 * Edge or corner position on a control, NONE for neither; values 1 to 8 are sequential codes, not
 * combinable flags.
 */
using System;

namespace Business.Enum
{
    /// <summary>
    /// 归属为几点钟的位置
    /// </summary>
    public enum MousePosOnCtrl
    {
        NONE = 0,
        TOP = 0x0001,
        RIGHT = 0x0002,
        BOTTOM = 0x0003,
        LEFT = 0x0004,
        TOPLEFT = 0x0005,
        TOPRIGHT = 0x0006,
        BOTTOMLEFT = 0x0007,
        BOTTOMRIGHT = 0x0008,
    }
}
