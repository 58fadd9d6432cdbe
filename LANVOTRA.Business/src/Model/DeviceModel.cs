/*
 * Payload model that adds an _info dictionary to the shared base fields.
 */
using System.Collections.Generic;

namespace LANVOTRA.Business.Model
{
    public class DeviceModel: MMZGIOBaseModel
    {
        public Dictionary<string, object> _info;
    }
}
