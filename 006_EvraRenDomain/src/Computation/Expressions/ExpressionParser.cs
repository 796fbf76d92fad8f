/*
 * Rewrites a user expression into code for the expression evaluator. Tokens enclosed in the
 * reference, deformed and previous delimiters become GetGraphData calls carrying a series index
 * looked up in the project's reference graph data, and variable tokens become GetVariable calls.
 * Divisions are forced to floating point and the whole expression is wrapped in ReturnValueOrNan.
 * Each graph-data token is tried as an alias, then as a measured quantity name, then as a
 * primitive name with value type and optional selectors, and the first that resolves wins. Series
 * indices are fixed at conversion time, so the result must be rebuilt when the source graph data
 * changes.
 */
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.Repository;
using EvraRen.Utilities;
using System;
using System.Linq;

namespace EvraRen.Domain.Computation.Expressions
{
    // Encapsulates and manages GraphData parameters which may be used within mathematical functions accessible to users.
    internal class ExpressionParser
    {
        private readonly ProjectStorage _projectStorage;

        public ExpressionParser(ProjectStorage projectStorage)
        {
            _projectStorage = projectStorage;
        }

        // Converts an expression string from user level to internal representation.
        public string ConvertExpressionString(string exprStr, string[] availableVariables)
        {
            // Rejects a null or blank expression before any splitting.
            CheckToken(exprStr);
            var referenceGraphData = _projectStorage.GetReferenceGraphData(ExternalDataBackstopType.Expressions);
            // Each designation is replaced in its own pass, so a token is resolved only against
            // its own delimiter; variables are substituted last, after all graph-data tokens have
            // become code.
            exprStr = ReplaceInstancesOfGraphData(referenceGraphData, exprStr, GraphDataDesignationType.Reference);
            exprStr = ReplaceInstancesOfGraphData(referenceGraphData, exprStr, GraphDataDesignationType.Deformed);
            exprStr = ReplaceInstancesOfGraphData(referenceGraphData, exprStr, GraphDataDesignationType.Previous);
            exprStr = ReplaceInstancesOfVariables(exprStr, availableVariables);
            // Applied to the whole string after substitution, so "a/2" becomes "a*1.0/2" and
            // integer operands divide as doubles.
            exprStr = exprStr.Replace("/", "*1.0/"); // all divisions must be performed using floating point arithmetics
            return "ReturnValueOrNan(" + exprStr + ")"; // all expressions return the required value or NaN
        }

        // Replaces instances of specific type of GraphData expression tokens in provided expression string with internal representation.
        private static string ReplaceInstancesOfGraphData(GraphFrameData referenceGraphData, string exprStr, GraphDataDesignationType designation)
        {
            char delimiter;
            switch (designation)
            {
                case GraphDataDesignationType.Reference:
                    delimiter = ValueExpression.ReferenceDelimiter;
                    break;
                case GraphDataDesignationType.Deformed:
                    delimiter = ValueExpression.DeformedDelimiter;
                    break;
                case GraphDataDesignationType.Previous:
                    delimiter = ValueExpression.PreviousDelimiter;
                    break;
                default:
                    throw new NotSupportedException(nameof(designation));
            }
            // Splitting on the delimiter puts text outside delimiters at even indices and tokens
            // at odd ones: "$x$+1" gives ["", "x", "+1"], so "x" is the token. An unmatched
            // trailing delimiter still makes its remainder a token.
            var splitArray = exprStr.Split(delimiter);
            for (int i = 1; i < splitArray.Length; i += 2) // iterate through all odd strings in the splitted array
            {
                string tokenString = splitArray[i];
                // An empty pair such as "$$" yields a blank token and throws here.
                CheckToken(tokenString);
                // The three lookups form a fallback chain, and the token is rejected with an
                // exception only when all of them return null.
                string graphDataCode = GetAliasedGraphDataCodeOrNull(referenceGraphData, tokenString, designation);
                if (graphDataCode != null)
                    splitArray[i] = graphDataCode;
                else
                {
                    graphDataCode = GetMeasuredGraphDataCodeOrNull(referenceGraphData, tokenString, designation);
                    if (graphDataCode != null)
                        splitArray[i] = graphDataCode;
                    else
                    {
                        graphDataCode = GetPrimitiveGraphDataCodeIfApplicable(referenceGraphData, tokenString, designation);
                        if (graphDataCode != null)
                            splitArray[i] = graphDataCode;
                        else
                            throw new ArgumentException($"The token specified as \"{tokenString}\"" + "is invalid or does not contain some of the required parameters!");
                    }
                }
            }
            // Rejoining without the delimiters leaves only the generated code in place of each
            // token.
            return string.Concat(splitArray);
        }

        private string ReplaceInstancesOfVariables(string exprStr, string[] availableVariables)
        {
            // Uses the same odd/even split as for graph data; each token must name one of the
            // supplied variables or conversion fails.
            var splitArray = exprStr.Split(ValueExpression.VariableDelimiter);
            for (int i = 1; i < splitArray.Length; i += 2)
            {
                string tokenString = splitArray[i];
                CheckToken(tokenString);
                if (!availableVariables.Contains(tokenString))
                    throw new ArgumentException($"A variable named \"{tokenString}\" is not available!");
                // The name is embedded in single quotes, so "@speed@" becomes
                // "GetVariable('speed')".
                splitArray[i] = $"GetVariable('{tokenString}')";
            }
            return string.Concat(splitArray);
        }

        #region Building The Code

        private static string GetAliasedGraphDataCodeOrNull(GraphFrameData referenceGraphData, string tokenString, GraphDataDesignationType designation)
        {
            var queryParameters = tokenString.Split(ValueExpression.ParameterSeparator);
            // Previous tokens carry a leading initial value, so "&0.5, Foo&" splits into two
            // parameters; other designations need exactly one. Any other count means the token is
            // not an alias.
            int requiredParametersCount = designation == GraphDataDesignationType.Previous ? 2 : 1;
            if (queryParameters.Length != requiredParametersCount)
                return null;
            double initValue = designation == GraphDataDesignationType.Previous ?
                queryParameters[0].Trim().ConvertTo<double>() : 0.0;
            // The series name matched is the trimmed alias with one trailing space appended, so "
            // Foo" becomes "Foo ".
            string alias = queryParameters[requiredParametersCount - 1].Trim() + ' ';
            return GetGraphDataCodeOrNull(referenceGraphData, alias, designation, initValue);
        }

        private static string GetMeasuredGraphDataCodeOrNull(GraphFrameData referenceGraphData, string tokenString, GraphDataDesignationType designation)
        {
            var queryParameters = tokenString.Split(ValueExpression.ParameterSeparator);
            int requiredParametersCount = designation == GraphDataDesignationType.Previous ? 2 : 1;
            if (queryParameters.Length != requiredParametersCount)
                return null;
            string name = queryParameters[requiredParametersCount - 1].Trim();
            // The name must equal an enum member name exactly, case included; the matching
            // quantity's unit text is then used as the series name.
            foreach (var measuredQuantityType in Enum.GetValues(typeof(MeasuredQuantityType)))
            {
                string measuredName = measuredQuantityType.ToString();
                if (name == measuredName)
                {
                    var graphDataUnit = referenceGraphData.GetMeasuredGraphDataUnit((MeasuredQuantityType)measuredQuantityType);
                    double initValue = designation == GraphDataDesignationType.Previous ?
                        queryParameters[0].Trim().ConvertTo<double>() : 0.0;
                    return GetGraphDataCodeOrNull(referenceGraphData, graphDataUnit.ToString(), designation, initValue);
                }
            }
            return null;
        }

        private static string GetPrimitiveGraphDataCodeIfApplicable(GraphFrameData referenceGraphData, string tokenString, GraphDataDesignationType designation)
        {
            var queryParameters = tokenString.Split(ValueExpression.ParameterSeparator);
            // Primitive tokens need at least a name and a value type, plus the initial value for
            // Previous; fewer parameters mean the token is not primitive.
            int requiredParametersCount = designation == GraphDataDesignationType.Previous ? 3 : 2;
            if (queryParameters.Length < requiredParametersCount)
                return null;
            int argsEvalCount = 0;
            // argsEvalCount walks the parameters in order, so for Previous the layout is initial
            // value, name, value type, then an optional selector type and selector descriptor.
            double initValue = designation == GraphDataDesignationType.Previous ?
                queryParameters[argsEvalCount++].Trim().ConvertTo<double>() : 0.0;
            string name = queryParameters[argsEvalCount++].Trim();
            string valueTypeQuery = queryParameters[argsEvalCount++].Trim();
            foreach (var valueType in Enum.GetValues(typeof(GraphDataValueType)))
            {
                string valueTypeStr = valueType.ToString();
                if (valueTypeQuery == valueTypeStr)
                {
                    // this conversion should not fail as we have just iterated through the enum
                    var graphDataUnits = referenceGraphData.GetPrimitiveGraphDataUnits(name, (GraphDataValueType)valueType);
                    // A parameter after the value type keeps only the units whose selector type
                    // text matches it.
                    if (queryParameters.Length > argsEvalCount)
                    {
                        string selectorType = queryParameters[argsEvalCount++].Trim();
                        graphDataUnits = graphDataUnits.Where(groupItem => ((PrimitiveGraphDataSeriesIdentifier)groupItem.SeriesIdentifier).SelectorType.ToString() == selectorType).ToArray();
                    }
                    // A further parameter narrows the set to units with the same selector
                    // descriptor; any parameters beyond that are ignored.
                    if (queryParameters.Length > argsEvalCount)
                    {
                        string selectorDescriptor = queryParameters[argsEvalCount].Trim();
                        graphDataUnits = graphDataUnits.Where(groupItem => selectorDescriptor == ((PrimitiveGraphDataSeriesIdentifier)groupItem.SeriesIdentifier).SelectorDescriptor).ToArray();
                    }
                    if (graphDataUnits.Length == 0)
                        return null;
                    // When several units remain, the first one is used.
                    return GetGraphDataCodeOrNull(referenceGraphData, graphDataUnits.First().ToString(), designation, initValue);
                }
            }
            return null;
        }

        private static string GetGraphDataCodeOrNull(GraphFrameData referenceGraphData, string seriesName, GraphDataDesignationType designation, double initValue)
        {
            // A negative index means the series name is absent, and returning null sends the
            // caller on to the next lookup.
            int seriesIndex = referenceGraphData.GetGraphDataIndex(true, seriesName);
            if (seriesIndex < 0)
                return null;
            string resultCode = "GetGraphData(";
            resultCode += seriesIndex.ToString();
            resultCode += ",";
            // The second argument encodes the designation: true for reference, false for deformed,
            // or the initial value for previous. Index 4 with initial value 1.5 therefore produces
            // "GetGraphData(4,1.5)".
            switch (designation)
            {
                case GraphDataDesignationType.Reference:
                    resultCode += "true";
                    break;
                case GraphDataDesignationType.Deformed:
                    resultCode += "false";
                    break;
                case GraphDataDesignationType.Previous:
                    resultCode += StringConversions.ToStringWithPoint(initValue);
                    break;
                default:
                    throw new NotSupportedException(nameof(designation));
            }
            resultCode += ")";
            return resultCode;
        }

        #endregion // Building The Code

        #region Helpers

        /// <summary>
        /// Applied both to the whole expression and to every token, so any blank input fails with
        /// the same message.
        /// </summary>
        private static void CheckToken(string token)
        {
            if (string.IsNullOrWhiteSpace(token))
                throw new ArgumentException("Expression must not be empty nor contain empty variables.");
        }

        private enum GraphDataDesignationType
        {
            Reference,
            Deformed,
            Previous
        }

        #endregion // Helpers
    }
}
