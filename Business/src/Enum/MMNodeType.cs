/*
 * Node kinds, stored as NodeTable.nodeType ints; Image nodes load picture bytes.
 */
using System;

namespace Business.Enum
{
    public enum MMNodeType
    {
        Root = 0,

        Main = 1,

        Normal = 2,

        Label = 3,

        Image = 4
    }
}
