using EvraRen.Utilities;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace EvraRen.LicenseManager {
    /// <summary>
    /// Request payload sent when asking for a licence; every property is set once in the
    /// constructor and read-only afterwards.
    /// </summary>
    [DataContract]
    public class LicenseRequest {
        /// <summary>
        /// No argument is checked, so null customer or hardware info is serialized as null.
        /// </summary>
        public LicenseRequest(LicenseDesignation designation,
            CustomerInfo customerInfo,
            ComputerHardwareInfo hwInfo,
            Version appVersion,
            uint? projectId) {
            LicenseDesignation = designation;
            CustomerInfo = customerInfo;
            HwInfo = hwInfo;
            AppVersion = appVersion;
            // A null project ID is left out of the serialized output because EmitDefaultValue is
            // false.
            ProjectId = projectId;
        }

        /// <summary>
        /// The intented design of the license.
        /// </summary>
        [DataMember]
        public LicenseDesignation LicenseDesignation { get; private set; }

        /// <summary>
        /// A summary of user information.
        /// </summary>
        [DataMember]
        public CustomerInfo CustomerInfo { get; private set; }

        /// <summary>
        /// List of hardware connected to the system.
        /// </summary>
        [DataMember(Name = "HWInfo")]
        public ComputerHardwareInfo HwInfo { get; private set; }

        /// <summary>
        /// The intended targetting application version.
        /// </summary>
        [DataMember]
        public Version AppVersion { get; private set; }

        /// <summary>
        /// A valid project ID that the license request is made for, if any.
        /// </summary>
        [DataMember( EmitDefaultValue = false )]
        public uint? ProjectId { get; private set; }
    }
}
