/*
 * Carries camera synchronization settings as a data contract, holding the sync mode and the master
 * camera id.
 */
namespace EvraRen.Domain.Cameras.CameraTypes
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Camera synchonization parameters.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EvraRen.Domain.Cameras")]
    public class CameraSyncParameters
    {
        /// <summary>
        /// The data contract serializer skips constructors, so these defaults apply only to
        /// instances created in code.
        /// </summary>
        public CameraSyncParameters()
        {
            Mode = CameraSyncMode.MasterSlave;
            MasterCameraId = string.Empty;
        }
        [DataMember]
        public CameraSyncMode Mode { get; set; }
        [DataMember]
        public string MasterCameraId { get; set; }
    }
}
