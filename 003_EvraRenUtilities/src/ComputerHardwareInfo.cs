/*
 * Collects a snapshot of the machine's hardware at construction time. WMI queries cover disks,
 * processors, memory modules, video controllers, the base board and the OS caption, and
 * NetworkInformation supplies the MAC addresses of Ethernet adapters. Each WMI query catches and
 * logs its own failure and returns whatever it gathered; the network query has no such guard.
 * Results live in DataContract-serialized fields exposed as read-only collections, and any member
 * missing after deserialization is replaced with an empty value. Equals compares every part in
 * order, while GetHwHashCode builds a narrower fingerprint from the motherboard and sometimes the
 * processors.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
 using System.ComponentModel;
 using System.Linq;
 using System.Management;
using System.Net.NetworkInformation;
using System.Runtime.Serialization;
using System.Security;

namespace EvraRen.Utilities {

    /// <summary>
    ///     A structure that holds information about the computer's hardware as identified by WMI.
    /// </summary>
    [DataContract]
    public class ComputerHardwareInfo {
        /// <summary>
        /// Logger named after the declaring type; it is used only to record WMI query failures, at
        /// Info level.
        /// </summary>
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod()!.DeclaringType);
        #region DataMembers

        /// <summary>
        /// The DataMember names fix the serialized element names independently of the private field
        /// names; outside code reaches these lists only through the read-only properties below.
        /// </summary>
        [DataMember(Name = "GPUInfoList")]
        private List<GpuInfo> _gpuInfoList;

        [DataMember(Name = "HddInfoList")]
        private List<HddInfo> _hddInfoList;

        [DataMember(Name = "MemoryInfoList")]
        private List<HwMemoryInfo> _memoryInfoList;

        [DataMember(Name = "NetworkInterfaces")]
        private List<NetworkInterfaceInfo> _networkInterfaces;

        [DataMember(Name = "ProcessorInfoList")]
        private List<ProcessorInfo> _processorInfoList;

        #endregion
        /// <summary>
        /// Runs every query synchronously, so constructing an instance blocks on WMI. Each list
        /// field ends up non-null because every query method returns its own new list, even after a
        /// failure.
        /// </summary>
        public ComputerHardwareInfo() {
            // Avoid null pointers!
            _hddInfoList = GetHardDisksInfo();
            _processorInfoList = GetProcessorInfo();
            _memoryInfoList = GetMemoryInfo();
            _networkInterfaces = GetNetworkInterfaces();
            _gpuInfoList = GetGpuInfoList();


            OperatingSystemInfo = GetOperatingSystemInfo();
            MotherboardInfo = GetBoardInfo();
        }
        /// <summary>
        /// Each access wraps the list in a new ReadOnlyCollection view, so callers cannot add or
        /// remove items but still see the underlying list.
        /// </summary>
        public ReadOnlyCollection<HddInfo> HddInfoList => _hddInfoList.AsReadOnly();

        public ReadOnlyCollection<ProcessorInfo> ProcessorInfoList => _processorInfoList.AsReadOnly();

        public ReadOnlyCollection<HwMemoryInfo> MemoryInfoList => _memoryInfoList.AsReadOnly();

        public ReadOnlyCollection<NetworkInterfaceInfo> NetworkInterfaces => _networkInterfaces.AsReadOnly();

        public ReadOnlyCollection<GpuInfo> GpuInfoList => _gpuInfoList.AsReadOnly();

        /// <summary>
        /// ExpandableObjectConverter lets a PropertyGrid show the nested object as an expandable
        /// node.
        /// </summary>
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [DataMember]
        public MotherboardInfo MotherboardInfo { get; private set; }

        [TypeConverter(typeof(ExpandableObjectConverter))]
        [DataMember]

        public OperatingSystemInfo OperatingSystemInfo { get; private set; }

        #region ISerializable Members

        /// <summary>
        ///     Called when [deserialized].
        /// </summary>
        /// <param name="context">The context.</param>
        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context) {
            // DataContractSerializer does not run the constructor, so a member absent from the
            // stream stays null. These fallbacks keep the properties, Equals and the hash methods
            // from dereferencing null.
            _hddInfoList ??= new List<HddInfo>();

            _processorInfoList ??= new List<ProcessorInfo>();

            _memoryInfoList ??= new List<HwMemoryInfo>();

            _networkInterfaces ??= new List<NetworkInterfaceInfo>();

            _gpuInfoList ??= new List<GpuInfo>();

            OperatingSystemInfo ??= new OperatingSystemInfo();

            MotherboardInfo ??= new MotherboardInfo();
        }

        /// <summary>
        /// Depends on the board alone when its serial contains at least one digit. Otherwise it
        /// returns 3 * board hash + 5 * processor list hash. Disks, memory, adapters, GPUs and the
        /// OS never affect this value, unlike GetHashCode.
        /// </summary>
        public int GetHwHashCode() {
            return MotherboardInfo.SerialNumber.Any(char.IsDigit) ? MotherboardInfo.GetHashCode() : (3 * MotherboardInfo.GetHashCode()) + (5 * GetListHashCode(_processorInfoList));
        }

        public override bool Equals(object obj) {
            var otherHwInfo = obj as ComputerHardwareInfo;
            if (otherHwInfo == null) {
                return false;
            }
            // Order-sensitive: SequenceEqual needs the same count and pairwise Equals at each
            // position. The same disks enumerated in a different order therefore compare unequal.
            return this.HddInfoList.SequenceEqual(otherHwInfo.HddInfoList) && this.ProcessorInfoList.SequenceEqual(otherHwInfo.ProcessorInfoList) && MemoryInfoList.SequenceEqual(otherHwInfo.MemoryInfoList) && this.NetworkInterfaces.SequenceEqual(otherHwInfo.NetworkInterfaces) && this.GpuInfoList.SequenceEqual(otherHwInfo.GpuInfoList) && this.OperatingSystemInfo.Equals(otherHwInfo.OperatingSystemInfo) && this.MotherboardInfo.Equals(otherHwInfo.MotherboardInfo);
        }

        public override int GetHashCode() {
            // Sums the per-part hashes. Equal instances give equal sums as long as each element
            // type's GetHashCode agrees with its Equals.
            return GetListHashCode(HddInfoList) + GetListHashCode(ProcessorInfoList) + GetListHashCode(MemoryInfoList) + GetListHashCode(NetworkInterfaces) + GetListHashCode(GpuInfoList) + OperatingSystemInfo.GetHashCode() + MotherboardInfo.GetHashCode();
        }

        /// <summary>
        /// Order-dependent polynomial hash seeded with 3. For elements hashing to a then b, the
        /// result is (3*5 + a)*5 + b = 75 + 5a + b; an empty collection yields 3.
        /// </summary>
        private int GetListHashCode<T>(IReadOnlyCollection<T> values ) where T : class {
            int hashCode = 3;
            foreach (var value in values) {
                hashCode = hashCode * 5 + value.GetHashCode();
            }
            return hashCode;
        }

        #endregion

        #region WMI calls

        /// <summary>
        /// Formats each byte as two uppercase hex digits joined by dashes. Bytes 0x00, 0x1A, 0x2B
        /// give "00-1A-2B", and an address with no bytes gives an empty string.
        /// </summary>
        private static string ConvertPhysicalAddressToString(PhysicalAddress address) {
            // Display bytes in pairs joined by '-' to follow the convention of displaying Mac addresses.
            string retStr = "";
            byte[] addressBytes = address.GetAddressBytes();
            for (int j = 0; j < addressBytes.Length; j++) {
                retStr += addressBytes[j].ToString("X2");
                if (j != addressBytes.Length - 1)
                    retStr += "-";
            }

            return retStr;
        }

        /// <summary>
        ///     Gets a collection of HardDiskInfo structures;
        /// </summary>
        /// <returns>a collection of HardDiskInfo structures.</returns>
        /// <remarks>http://msdn.microsoft.com/en-us/library/aa394132(VS.85).aspx</remarks>
        private List<HddInfo> GetHardDisksInfo() {
            List<HddInfo> retVal = new();
            try {
                // The searcher is disposed when the try block ends; each ManagementObject is
                // disposed inside the loop once its properties are read.
                using var searcher = new ManagementObjectSearcher(@"root\CIMV2", @"SELECT * FROM Win32_DiskDrive");
                foreach (var o in searcher.Get()) {
                    // Ignore USB Hard Drives.

                    var model = o.GetPropertyValue("Model");
                    var serialName = o.GetPropertyValue("SerialNumber");
                    var interfaceType = o.GetPropertyValue("InterfaceType");
                    // A drive is kept only when InterfaceType is present and is not USB in any
                    // letter case. A drive that reports no interface type is dropped as well.
                    if (interfaceType != null && !interfaceType.ToString()!.Equals("USB", StringComparison.InvariantCultureIgnoreCase)) {
                        // Null WMI values become "Unknown"; non-null values are converted to
                        // string and passed through RemoveInvalidXmlChars before being stored.
                        retVal.Add(new HddInfo {
                                                   Name = model == null ? "Unknown" : model.ToString()!.RemoveInvalidXmlChars(), 
                                                   SerialNumber = serialName == null ? "Unknown" : serialName.ToString()!.RemoveInvalidXmlChars()
                                               });
                    }
                    o.Dispose();
                }
            }
            catch (Exception ex) {
                // An exception partway through enumeration ends the loop, yet the entries already
                // added are still returned. Only the exception message is logged.
                Log.Info("An error occurred while querying for WMI data: " + ex.Message);
            }

            return retVal;
        }

        /// <summary>
        ///     Gets a collection of ProcessorInfo structures;
        /// </summary>
        /// <returns>a collection of ProcessorInfo structures.</returns>
        /// <remarks>http://msdn.microsoft.com/en-us/library/aa394373(VS.85).aspx</remarks>
        private List<ProcessorInfo> GetProcessorInfo() {
            List<ProcessorInfo> retVal = new();
            try {
                using var searcher = new ManagementObjectSearcher(@"root\CIMV2", @"SELECT * FROM Win32_Processor");
                foreach (var processor in searcher.Get()) {
                    var name = processor.GetPropertyValue("Name");
                    var id = processor.GetPropertyValue("ProcessorId");
                    // Unlike the disk query, no instance is filtered out; every Win32_Processor
                    // result becomes an entry.
                    retVal.Add(new ProcessorInfo {
                                                     Name = name == null ? "Unknown" : name.ToString()!.RemoveInvalidXmlChars(),
                                                     Id = id == null ? "Unknown" : id.ToString()!.RemoveInvalidXmlChars()
                                                 });
                    processor.Dispose();
                }
            }
            catch (Exception ex) {
                Log.Info("An error occurred while querying for WMI data: " + ex.Message);
            }

            return retVal;
        }

        /// <summary>
        ///     Gets a collection of motherboardInfo structures;
        /// </summary>
        /// <returns>a collection of motherboardInfo structures.</returns>
        /// <remarks>http://msdn.microsoft.com/en-us/library/aa394072(VS.85).aspx</remarks>
        private MotherboardInfo GetBoardInfo() {
            MotherboardInfo retVal = new();

            try {
                using var searcher = new ManagementObjectSearcher(@"root\CIMV2", @"SELECT * FROM Win32_BaseBoard");
                // Only the first board returned is read, because of the break below. If the query
                // returns none, retVal keeps whatever defaults MotherboardInfo's constructor
                // gives.
                foreach (var o in searcher.Get()) {
                    var serialNumber = o.GetPropertyValue("SerialNumber");
                    var productName = o.GetPropertyValue("Product");
                    retVal.SerialNumber = serialNumber == null ? "Unknown" : serialNumber.ToString()!.RemoveInvalidXmlChars();
                    retVal.Name = productName == null ? "Unknown" : productName.ToString()!.RemoveInvalidXmlChars();
                    o.Dispose();

                    // Only one board should exist, so I return immediately. In case of a virtual machine this does not apply
                    // so we are fine. Otherwise unexpected results could arise due to using iteration.
                    break;
                }
            }
            catch (Exception ex) {
                Log.Info("An error occurred while querying for WMI data: " + ex.Message);
            }
            return retVal;
        }

        /// <summary>
        ///     Gets a collection of MemoryInfo structures;
        /// </summary>
        /// <returns>a collection of MemoryInfo structures.</returns>
        /// <remarks>http://msdn.microsoft.com/en-us/library/aa394347(VS.85).aspx</remarks>
        private List<HwMemoryInfo> GetMemoryInfo() {
            List<HwMemoryInfo> retVal = new();
            try {
                using var searcher = new ManagementObjectSearcher(@"root\CIMV2", @"SELECT * FROM Win32_PhysicalMemory");
                foreach (var obj in searcher.Get()) {
                    var serialNumber = obj.GetPropertyValue("SerialNumber");
                    var capacity = obj.GetPropertyValue("Capacity");
                    retVal.Add(new HwMemoryInfo {
                                                     SerialNumber = serialNumber == null ? "Unknown" : serialNumber.ToString()!.RemoveInvalidXmlChars(),
                                                     Capacity = capacity == null ? 0 : StringConversions.ConvertTo<long>(capacity.ToString())
                                                });
                    obj.Dispose();
                }
            }
            catch (Exception ex) {
                Log.Info("An error occurred while querying for WMI data: " + ex.Message);
            }
            return retVal;
        }

        private List<NetworkInterfaceInfo> GetNetworkInterfaces() {
            List<NetworkInterfaceInfo> retVal = new();
            // Unlike the WMI queries, this call is not wrapped in try/catch, so an exception here
            // propagates out of the constructor.
            var nics = NetworkInterface.GetAllNetworkInterfaces();
            foreach (var adapter in nics) {
                // Only adapters whose type is exactly Ethernet are listed; wireless, loopback and
                // every other type are skipped.
                if (adapter.NetworkInterfaceType == NetworkInterfaceType.Ethernet) {
                    retVal.Add(new NetworkInterfaceInfo {
                                                            MacAddr = ConvertPhysicalAddressToString(adapter.GetPhysicalAddress())
                                                        });
                }
            }
            return retVal;
        }

        /// <summary>
        ///     Gets a collection of GpuInfo structures.
        /// </summary>
        /// <returns>a collection of GpuInfo structures.</returns>
        /// <remarks>http://msdn.microsoft.com/en-us/library/aa394512(VS.85).aspx</remarks>
        private List<GpuInfo> GetGpuInfoList() {
            List<GpuInfo> retVal = new();
            try {
                using var searcher = new ManagementObjectSearcher(@"root\CIMV2", @"SELECT * FROM Win32_VideoController");
                foreach (var obj in searcher.Get()) {
                    var name = obj.GetPropertyValue("Name");
                    var capacity = obj.GetPropertyValue("AdapterRAM");

                    retVal.Add(new GpuInfo {
                                               Name = name == null ? "Unknown" : name.ToString()!.RemoveInvalidXmlChars(),
                                               Capacity = capacity == null ? 0 : StringConversions.ConvertTo<long>(capacity.ToString())
                                           });
                    obj.Dispose();
                }
            }
            catch (Exception ex) {
                Log.Info("An error occurred while querying for WMI data: " + ex.Message);
            }
            return retVal;
        }

        /// <summary>
        ///     Gets an OS information structure
        /// </summary>
        /// <returns>an OperativeSystemInfo struct</returns>
        private OperatingSystemInfo GetOperatingSystemInfo() {
            OperatingSystemInfo retVal = new();
            try {
                using var searcher = new ManagementObjectSearcher(@"root\CIMV2", @"SELECT * FROM Win32_OperatingSystem");
                // Takes the Caption of the first Win32_OperatingSystem instance. If the query
                // returns none, the result is null and becomes "Unknown".
                var caption = searcher.Get().OfType<ManagementObject>().Select(item => item.GetPropertyValue("Caption")).FirstOrDefault();
                retVal.Caption = caption == null ? "Unknown" : caption.ToString()!.RemoveInvalidXmlChars();
            }
            catch (Exception ex) {
                Log.Info("An error occurred while querying for WMI data: " + ex.Message);
            }
            // Version and Architecture come from Environment and are set outside the try, so they
            // are filled even when the WMI query fails. Architecture reflects the operating
            // system's bitness, not the current process's.
            retVal.Version = Environment.OSVersion.Version.ToString();
            retVal.Architecture = Environment.Is64BitOperatingSystem ? "x64" : "x86";
            return retVal;
        }

        #endregion
    }
}
