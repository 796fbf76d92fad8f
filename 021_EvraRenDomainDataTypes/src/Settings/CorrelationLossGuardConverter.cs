/*
 * Turns each correlation loss-guard setting into a localized display text, so a property grid
 * using this converter shows resource strings instead of raw enum names;
 * CorrelationOptions.CorrelationLossGuard selects it through its TypeConverter attribute.
 * ConvertToString handles eight values, and any other value, such as a number cast into the enum,
 * throws.
 */
using System;
using DigitalImageCorrelation;
using EvraRen.Domain.DataTypes.Properties;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Settings
{
	class CorrelationLossGuardConverter : ExplicitEnumConverter<CorrelationLossGuard>
	{
		protected override string ConvertToString(CorrelationLossGuard value)
		{
			switch (value)
			{
				case CorrelationLossGuard.None:
					return Domain.DataTypes.Properties.Settings.lossGuardDisabled;
				case CorrelationLossGuard.OneVertical:
					return Domain.DataTypes.Properties.Settings.lossGuardOneVertical;
				case CorrelationLossGuard.TwoVertical:
					return Domain.DataTypes.Properties.Settings.lossGuardTwoVertical;
				case CorrelationLossGuard.OneHorizontal:
					return Domain.DataTypes.Properties.Settings.lossGuardOneHorizontal;
				case CorrelationLossGuard.TwoHorizontal:
					return Domain.DataTypes.Properties.Settings.lossGuardTwoHorizontal;
				case CorrelationLossGuard.Square:
					return Domain.DataTypes.Properties.Settings.lossGuardSquare;
				case CorrelationLossGuard.SmallDiamond:
					return Domain.DataTypes.Properties.Settings.lossGuardSmallDiamond;
				case CorrelationLossGuard.LargeDiamond:
					return Domain.DataTypes.Properties.Settings.lossGuardLargeDiamond;
				default:
					// A guard value that has no case above fails when it is displayed, instead of
					// showing a blank or a raw name.
					throw new InvalidOperationException($"unsupported value {value}");
			}
		}
	}
}
