/*
 * Data contract describing one drive for WCF callers: its name plus its media state and type.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using ValreRen;

namespace MiteVel.VCAgent
{
    [DataContract]
    public class DriveDataItem
    {
        [DataMember]
        public string driveName;
        [DataMember]
        public MediaState mediaStateId;
        [DataMember]
        public MediaType mediaType;
    }
}
