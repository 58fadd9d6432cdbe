/*
 * Node text alignment, stored as its int value in NodeTable.alignment.
 */
using System;

namespace Business.Enum
{
    public enum MMTextAlignment
    {
        Unknown = 0,

        Left = 1,

        Right = 2,

        Center = 3,
    }
}
