/*
 * Map file kinds, stored as their int value in FileTable.fileType.
 */
using System;

namespace Business.Enum
{
    public enum MMMapType
    {
        Group = 0,

        Item = 1,
    }
}
