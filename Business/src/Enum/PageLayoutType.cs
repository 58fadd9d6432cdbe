/*
 * Map page layout options, stored as ints in FileTable.layoutType.
 */
using System;

namespace Business.Enum
{
    public enum PageLayoutType
    {
        VertiLayout = 0,
        HoriLayout = 1,
        Classical = 2
    }
}
