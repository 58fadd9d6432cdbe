using System.Collections.Generic;
using LANVOTRA.Business.Manager;

namespace LANVOTRA.Business.Model
{
    /// <summary>
    /// Common payload fields. Constructing any model reads LANVOTRAMgr.Instance, so it also creates
    /// that singleton if it does not exist yet.
    /// </summary>
    public abstract class MMZGIOBaseModel
    {
        public string ak;
        public string dt;
        public string pl;
        public int debug;
        public string ip;
        public Dictionary<string, object> pr;
        public Dictionary<string, object> usr;

        public MMZGIOBaseModel()
        {
            ak = LANVOTRAMgr.Instance.AppKey;
            pl = "and";
            debug = 0;
            ip = LANVOTRAMgr.Instance.GetIP();
            pr = new Dictionary<string, object>();
            usr = new Dictionary<string, object>();
        }
    }
}
