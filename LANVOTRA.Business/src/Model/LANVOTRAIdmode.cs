/*
 * Holds two identifiers; Init fills each with a new random GUID string, replacing any previous
 * values.
 */
using System;

namespace LANVOTRA.Business.Model
{
    public class LANVOTRAIdMode
    {
        public string Cuid;
        public string Did;

        public void Init()
        {
            Cuid = Guid.NewGuid().ToString(); ;
            Did = Guid.NewGuid().ToString(); ;
        }
    }
}
