using System.Reflection;
using LANVOTRA.Business.Manager;

namespace LANVOTRA.Business.Model
{
    public class EventModel: MMZGIOBaseModel
    {
        /// <summary>
        /// Json.NET serializes public fields, so each of these key holders also appears in the
        /// payload under its own name, beside pr and usr.
        /// </summary>
        public string ct = "$ct";
        public string eid = "$eid";
        public string cuid = "$cuid";
        public string sid = "$sid";
        public string vn = "$vn";
        public string cn = "$cn";
        public string cr = "$cr";
        public string os = "$os";
        public string ov = "$ov";
        public string net = "$net";
        public string did = "did";

        /// <summary>
        /// Requires LANVOTRAMgr.Init to have run first, because IdModel is read for cuid and did. The
        /// base constructor has already created pr and usr by this point.
        /// </summary>
        public EventModel(string name)
        {
            dt = "evt";
            // Dictionary.Add throws on a duplicate key, so every key used here must stay distinct.
            pr.Add(eid, name);
            // ct is this event's time in ms, while sid stays the value taken once in LANVOTRAMgr.Init.
            pr.Add(ct, LANVOTRAMgr.Instance.GetTimeStamp());
            pr.Add(cuid, LANVOTRAMgr.Instance.IdModel.Cuid);
            pr.Add(vn, Assembly.GetExecutingAssembly().GetName().Version.ToString());
            pr.Add(sid, LANVOTRAMgr.Instance.sid);
            pr.Add(cn, "校内版");
            pr.Add(cr, 0);
            pr.Add(os, LANVOTRAMgr.Instance.OsName);
            pr.Add(ov, LANVOTRAMgr.Instance.OsVersionNumber);
            pr.Add(net, 0);
            // Only the crash event name gets this extra property; LogException always builds its
            // event with this name.
            if (name.Equals("崩溃"))
            {
                pr.Add("事件属性名1", "异常名称");
            }
            usr.Add(did, LANVOTRAMgr.Instance.IdModel.Did);
        }
    }
}
