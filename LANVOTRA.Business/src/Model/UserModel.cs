using System;
using LANVOTRA.Business.Manager;

namespace LANVOTRA.Business.Model
{
    public class UserModel : MMZGIOBaseModel
    {
        public string did;
        public UserModel()
        {
            // A new did for every instance; it is not taken from LANVOTRAMgr.IdModel.
            did = Guid.NewGuid().ToString();
        }
    }
}
