/*
 * Data contract for one USB drive: drive and device names, a usable flag and disk space held as
 * text.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using ValreRen;

namespace MiteVel.VCAgent
{
    [DataContract]
    public class USBDriveDataItem
    {
        [DataMember]
        public string driveName;
        [DataMember]
        public string deviceName;
        [DataMember]
        public bool usable;
        [DataMember]
        public string diskSpace;
    }
}
