using System.Linq;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.GraphData;

namespace EvraRen.Domain.DataTypes
{
	/// <summary>
	/// Type for storing and managing tables of averages (ToA)
	/// </summary>
	[DataContract(Name = "ToA")]
	public class TableOfAverages : TableOfResultsBase<double?>
	{
		protected override double? Default => null;

		/// <summary>
		/// DIC XML files originally saved values in percentage form, but always exported to MRT in
		/// the strain form (value * 0.01). Therefore, for legacy DIC data sources, we need to 
		/// update any ToA objects that might have been stored as percentage by multiplying
		/// all strain objects by 0.01.
		/// If called for a non-legacy ToA object, will corrupt the data! Be careful! 
		/// </summary>
		public void UpdateLegacyStrainValues()
		{
			foreach (var key in GraphDataValueTypeExtensions.Strains.Concat(GraphDataValueTypeExtensions.SpecialStrains))
			{
				var data = Get(key);
				// Null means absent or stored null, and neither is scaled.
				if (data == null) continue;
				// Scales a percentage to a fraction, e.g. 2.5 becomes 0.025.
				Replace(key, data * 0.01);
			}
		}
	}
}
