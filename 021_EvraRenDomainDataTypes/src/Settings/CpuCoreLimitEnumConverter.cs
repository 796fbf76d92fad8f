using System;
using System.ComponentModel;
using System.Linq;

namespace EvraRen.Domain.DataTypes.Settings
{
    /// <summary>
    /// Offers the core limit as a choice of 1 to the number of processor cores of this machine.
    /// </summary>
    public class CpuCoreLimitEnumConverter : Int32Converter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true;

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) => true;

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) =>
            new StandardValuesCollection(Enumerable.Range(1, Environment.ProcessorCount).ToArray());
    }
}
