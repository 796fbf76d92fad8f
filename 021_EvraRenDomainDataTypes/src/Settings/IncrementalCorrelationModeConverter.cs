/*
 * Supplies localized display texts for the three incremental correlation modes, and
 * IncrementalCorrelationParameters.Mode selects it through its TypeConverter attribute. A value
 * other than Off, Manual or Auto throws InvalidOperationException when it is turned into text.
 */
using System;
using EvraRen.Domain.DataTypes.Properties;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Settings
{
	class IncrementalCorrelationModeConverter : ExplicitEnumConverter<IncrementalCorrelationMode>
	{
		protected override string ConvertToString(IncrementalCorrelationMode value)
		{
			switch (value)
			{
				case IncrementalCorrelationMode.Off:
					return Domain.DataTypes.Properties.Settings.incrementalCorrelationModeOff;
				case IncrementalCorrelationMode.Manual:
					return Domain.DataTypes.Properties.Settings.incrementalCorrelationModeManual;
				case IncrementalCorrelationMode.Auto:
					return Domain.DataTypes.Properties.Settings.incrementalCorrelationModeAuto;
				default:
					throw new InvalidOperationException($"unsupported value {value}");
			}
		}
	}
}
