/*
 * Supplies a nullable numeric value for each requested GraphDataValueType.
 */
namespace EvraRen.Domain.DataTypes.GraphData
{
	public interface IGraphDataProvider
	{
		double? GetGraphDataValue(GraphDataValueType graphDataValueType);
	}
}
