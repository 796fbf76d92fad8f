/*
 * Holds one expression result for a graph, pairing the value and category with an expression
 * series identifier and an error message.
 */
namespace EvraRen.Domain.DataTypes.GraphData
{
    public class ExpressionGraphDataUnit : GraphDataUnitBase
    {
        private readonly ExpressionGraphDataSeriesIdentifier _identifier;

        #region Construction

        public ExpressionGraphDataUnit(double? dataValue, string expressionName,
            bool isVariable, GraphPhysicalUnit physicalUnit, GraphDataCategoryType category, string errorMessage)
            : base(dataValue, category)
        {
            _identifier = new ExpressionGraphDataSeriesIdentifier(expressionName, physicalUnit);
            // Variable expressions are disabled and fixed ones are enabled. This cannot change
            // afterwards because Enabled has no setter.
            Enabled = !isVariable;
            ErrorMessage = errorMessage;
        }

        #endregion

        #region Properties

        public string ExpressionName => _identifier.ExpressionName;

        public string ErrorMessage { get; }

        /// <summary>
        /// Returns the identifier built in the constructor, so alarm lookups match on it.
        /// </summary>
        public override GraphDataSeriesIdentifier SeriesIdentifier => _identifier;

        public override bool Enabled { get; }

        #endregion
    }
}
