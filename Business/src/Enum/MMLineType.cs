/*
 * Line styles for a map, stored as ints in FileTable.lineType.
 */
using System;

namespace Business.Enum
{
    public enum MMLineType
    {
        Normal = 0,

        Poly = 1,

        Curve = 2,

        Round = 3,
    }
}
