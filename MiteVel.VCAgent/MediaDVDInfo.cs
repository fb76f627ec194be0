/*
 * Data contract pairing a media type with an nCount value for WCF messages.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using ValreRen;

namespace MiteVel.VCAgent
{
    [DataContract]
    public class MediaDVDInfo
    {
        [DataMember]
        public MediaType mediaType;
        [DataMember]
        public int nCount;
    }
}
