/*
 * Holds eight analog output channel settings for one service and keeps them populated whether the
 * object is built in code or read back from a data contract. Each channel is an AnalogOutputValue
 * that pairs a graph series identifier with a channel number and absolute and relative output
 * limits. The constructor and the deserialization hook number the slots the same way, A as channel
 * 0 through H as channel 7, so every slot is non-null after either path. GetAllValues exposes only
 * the series identifiers, for matching against series names, while GetAllAnalogValues exposes the
 * whole channel objects in the same A to H order.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.IO
{
    /// <summary>
    /// Output values for analog outputs.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EvraRen.Domain.DataTypes")]
    public class AnalogOutputServiceValues : ServiceValuesBase
    {
        /// <summary>
        /// Slot A relies on the AnalogOutputValue constructor setting ChannelNumber to 0; the other
        /// slots override it, giving channels 1 to 7 for B to H.
        /// </summary>
        public AnalogOutputServiceValues()
            : base()
        {
            A = new AnalogOutputValue();
            B = new AnalogOutputValue() { ChannelNumber = 1 };
            C = new AnalogOutputValue() { ChannelNumber = 2 };
            D = new AnalogOutputValue() { ChannelNumber = 3 };
            E = new AnalogOutputValue() { ChannelNumber = 4 };
            F = new AnalogOutputValue() { ChannelNumber = 5 };
            G = new AnalogOutputValue() { ChannelNumber = 6 };
            H = new AnalogOutputValue() { ChannelNumber = 7 };
        }

        #region parameters

        [DataMember]
        public AnalogOutputValue A { get; set; }

        [DataMember]
        public AnalogOutputValue B { get; set; }

        [DataMember]
        public AnalogOutputValue C { get; set; }

        [DataMember]
        public AnalogOutputValue D { get; set; }

        [DataMember]
        public AnalogOutputValue E { get; set; }

        [DataMember]
        public AnalogOutputValue F { get; set; }

        [DataMember]
        public AnalogOutputValue G { get; set; }

        [DataMember]
        public AnalogOutputValue H { get; set; }

        #endregion

        #region Implementation

        /// <summary>
        /// The data contract serializer does not run the constructor, so a slot missing from stored
        /// data would stay null; this refills only those slots, with the same channel numbers the
        /// constructor uses, and leaves slots that were read unchanged.
        /// </summary>
        [OnDeserialized]
        void OnValuesDeserialized(StreamingContext context)
        {
            if (null == A) A = new AnalogOutputValue();
            if (null == B) B = new AnalogOutputValue() { ChannelNumber = 1 };
            if (null == C) C = new AnalogOutputValue() { ChannelNumber = 2 };
            if (null == D) D = new AnalogOutputValue() { ChannelNumber = 3 };
            if (null == E) E = new AnalogOutputValue() { ChannelNumber = 4 };
            if (null == F) F = new AnalogOutputValue() { ChannelNumber = 5 };
            if (null == G) G = new AnalogOutputValue() { ChannelNumber = 6 };
            if (null == H) H = new AnalogOutputValue() { ChannelNumber = 7 };
        }

        /// <summary>
        /// Builds a new array from each channel's Value in A to H order, which is what
        /// IoServiceOutputValuesStorage compares against a series name.
        /// </summary>
        public override GraphDataSeriesIdentifier[] GetAllValues()
        {
            return new GraphDataSeriesIdentifier[] { A.Value, B.Value, C.Value, D.Value, E.Value, F.Value, G.Value, H.Value };
        }

        /// <summary>
        /// A fresh array on each call, but its elements are the live channel objects, so changing a
        /// returned channel's properties changes this instance.
        /// </summary>
        public IReadOnlyList<AnalogOutputValue> GetAllAnalogValues()
        {
            return new AnalogOutputValue[] { A, B, C, D, E, F, G, H };
        }

        #endregion
    }

    /// <summary>
    /// One value for an analog output channel.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EvraRen.Domain.DataTypes")]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class AnalogOutputValue : MemberwiseEqualityAndClonableObject
    {
        public AnalogOutputValue()
        {
            Value = new GraphDataSeriesIdentifier();
            ChannelNumber = 0;
            MinOutputValueAbsolute = 0;
            MaxOutputValueAbsolute = 100;
            MinOutputValueRelative = -1;
            MaxOutputValueRelative = 1;
        }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "value")]
        [LocalizedDescription(ResourceType.Settings, "valueDesc")]
        public GraphDataSeriesIdentifier Value { get; set; }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "analogChannelNumber")]
        [LocalizedDescription(ResourceType.Settings, "analogChannelNumberDesc")]
        public int ChannelNumber { get; set; }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "minOutputValueAbsolute")]
        [LocalizedDescription(ResourceType.Settings, "minOutputValueAbsoluteDesc")]
        public double MinOutputValueAbsolute { get; set; }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "maxOutputValueAbsolute")]
        [LocalizedDescription(ResourceType.Settings, "maxOutputValueAbsoluteDesc")]
        public double MaxOutputValueAbsolute { get; set; }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "minOutputValueRelative")]
        [LocalizedDescription(ResourceType.Settings, "minOutputValueRelativeDesc")]
        public double MinOutputValueRelative { get; set; }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "maxOutputValueRelative")]
        [LocalizedDescription(ResourceType.Settings, "maxOutputValueRelativeDesc")]
        public double MaxOutputValueRelative { get; set; }

        /// <summary>
        /// Only Value is repaired after reading; because the serializer skips the constructor,
        /// numeric members absent from the data do not receive the constructor defaults.
        /// </summary>
        [OnDeserialized]
        void OnValuesDeserialized(StreamingContext context)
        {
            if (Value == null) Value = new GraphDataSeriesIdentifier();
        }
    }
}
