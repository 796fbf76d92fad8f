using System.Runtime.Serialization;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Settings
{
	[DataContract]
	public class MeasuredDataImportParameters
    {
        public MeasuredDataImportParameters()
        {
			// This needs to be handled explicitly because SetDefaults method is not called when deserializing settings
			// from inside EvraRen.Domain.Backup assembly.
			SetDefaults(default(StreamingContext));
        }

        [DataMember]
		public int CsvMeasuredValuesColumn
		{
			get;
			set;
		}

        [DataMember]
        public MeasuredQuantityType SelectedMeasuredType
        {
            get;
            set;
        }

		[DataMember]
		public CsvFieldSeparator CsvFieldSeparator
		{
			get;
			set;
		}

		[OnDeserializing]
		private void SetDefaults(StreamingContext context)
		{
			// Also runs before each deserialization, so members missing from an older saved file
			// keep these defaults instead of zero. CsvMeasuredValuesColumn has no default here and
			// stays 0.
			SelectedMeasuredType = MeasuredQuantityType.FrameRelativeTimeSeconds;
			CsvFieldSeparator = CsvFieldSeparator.Semicolon;
		}
	}
}
