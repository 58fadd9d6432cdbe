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
    }
}
