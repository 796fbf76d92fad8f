/*
 * Keeps the list of per-service output value sets and answers which service owns which values.
 * Lookups walk the list in order, by service id or by series name. Equality and hashing follow the
 * list's order, and Clone copies each entry through its own Clone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace EvraRen.Domain.DataTypes.IO
{
    /// <summary>
    /// Class to store all service ouput values.
    /// </summary>
    [DataContract(Name = "IOServiceOutputValuesStorage", Namespace = "http://schemas.datacontract.org/2004/07/EvraRen.Domain.DataTypes")]
    public class IoServiceOutputValuesStorage : ICloneable
    {
        public IoServiceOutputValuesStorage()
            : base()
        {
            // Shares SetDefaults with deserialization, so the list is never null whether the
            // object is created or read.
            SetDefaults(default(StreamingContext));
        }

        [DataMember]
        public List<ServiceValuesBase> ServiceValues { get; private set; }

        #region public interface

        /// <summary>
        /// The new list holds each entry's Clone result, cast back to ServiceValuesBase, rather
        /// than the original entries.
        /// </summary>
        public object Clone()
        {
            return new IoServiceOutputValuesStorage()
            {
                ServiceValues = ServiceValues.Select(item => (ServiceValuesBase)item.Clone()).ToList(),
            };
        }

        #endregion

        #region protected implementation

        [OnDeserialized]
        void SetDefaults(StreamingContext context)
        {
            if (null == ServiceValues)
                ServiceValues = new List<ServiceValuesBase>();
        }

        internal void SetValuesOnDeserialized()
        {
            foreach (var item in ServiceValues)
            {
                item.SetValuesOnDeserialized();
            }
        }

        #endregion

        public override bool Equals(object obj)
        {
            IoServiceOutputValuesStorage other = obj as IoServiceOutputValuesStorage;
            if (null == other)
            {
                return false;
            }
            
            return ServiceValues.SequenceEqual(other.ServiceValues);
        }

        /// <summary>
        /// Order-sensitive, to match Equals: entries hashing to 1 and 2 give (3*5+1)*5+2 = 82,
        /// while the reverse order gives 86; in C#'s default unchecked context large values wrap.
        /// </summary>
        public override int GetHashCode()
        {
            int hashcode = 3;
            foreach (var item in ServiceValues)
                hashcode = hashcode * 5 + item.GetHashCode();
            return hashcode;
        }

        /// <summary>
        /// Returns the first entry with a matching ServiceId, or null when none matches or the list
        /// is empty.
        /// </summary>
        public ServiceValuesBase GetOutputValues(int serviceUniqueId)
        {
            foreach (var item in ServiceValues)
            {
                if (item.ServiceId == serviceUniqueId)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// A generic set, including LegacyDigitalOutputServiceValues, with SendAll on adds its id
        /// once and skips its selections. Otherwise each selection whose ToString equals seriesName
        /// adds the id, so a service that picks the same series in two slots appears twice.
        /// </summary>
        public int[] GetAssociatedServiceId(string seriesName)
        {
            var list = new List<int>();
            foreach (var item in ServiceValues)
            {
                GenericServiceValues generic = item as GenericServiceValues;
                if (null != generic)
                {
                    if (generic.SendAll)
                    {
                        list.Add(generic.ServiceId);
                        continue;
                    }
                }

                foreach (var item2 in item.GetAllValues())
                {
                    if (item2.ToString() == seriesName)
                    {
                        list.Add(item.ServiceId);
                    }
                }
            }

            return list.ToArray();
        }
    }
}
