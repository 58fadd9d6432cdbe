using System;

namespace Business.Enum
{
     /// <summary>
     /// Client kinds, kept as numeric values with explicit numbers.
     /// </summary>
     public enum ClientType
    {
        Student = 0,
        Teacher = 1,
        Recycle = 2,
        Guide = 3,
        Cloud = 4,
        // Other platforms' clients: the pages test for them, this desktop program never creates them.
        Mobile = 5,
        Android = 6,
        Wechat = 7,
        Asp = 8,
    }
}
