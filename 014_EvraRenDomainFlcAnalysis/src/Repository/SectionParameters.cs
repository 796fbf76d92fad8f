/*
 * Holds Count and SpacingMm, both required to be positive, and raises ParameterChanged on every
 * accepted set, even for an equal value. Defaults of 3 and 2 mm apply both on construction and
 * before deserialization fills the fields.
 */
using System;
using System.Runtime.Serialization;

namespace EvraRen.Domain.FlcAnalysis.Repository
{
    [DataContract]
    public class SectionParameters : IReadOnlySectionParameters
    {
        #region Public Properties

        public event EventHandler ParameterChanged;

        public int Count
        {
            get { return _count; }
            set
            {
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(value), "Value must be larger than zero!");
                }

                _count = value;
                ParameterChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public double SpacingMm
        {
            get { return _spacingMm; }
            set
            {
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(value), "Value must be larger than zero!");
                }

                _spacingMm = value;
                ParameterChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        #endregion

        public SectionParameters()
        {
            SetDefaults(default(StreamingContext));
        }

        [DataMember(Name = "Count")]
        private int _count;

        [DataMember(Name = "SpacingMm")]
        private double _spacingMm;

        /// <summary>
        /// As an OnDeserializing callback this runs before the fields are read, so values missing
        /// from the data keep these defaults; stored values are written to the fields directly,
        /// without the positive checks.
        /// </summary>
        [OnDeserializing]
        private void SetDefaults(StreamingContext context)
        {
            Count = 3;
            SpacingMm = 2;
        }
    }
}
