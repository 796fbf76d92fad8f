using ExpressionEvaluator;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.Repository;
using System;
using System.Collections.Generic;

namespace EvraRen.Domain.Computation.Expressions
{
    // Class, which manages the recomputation of a specific Expression of the same name at specified frame.
    public class ExpressionComputer
    {
        private static readonly TypeRegistry TypeRegistry;

        private readonly ExpressionParser _expressionParser;
        private readonly ExpressionService _expressionService;
        private CompiledExpression<double> _compiledExpression;
        private Func<ExpressionService, double> _evaluationFunction;

        // Static constructor - registers basic types at the ExpressionEvaluator.TypeRegistry for use within mathemetical expressions.
        static ExpressionComputer()
        {
            // Shared by all instances; expressions may reference only Math and these enum types by
            // name.
            TypeRegistry = new TypeRegistry();
            TypeRegistry.RegisterType("Math", typeof(Math));
            TypeRegistry.RegisterType<MeasuredQuantityType>();
            TypeRegistry.RegisterType<GraphDataValueType>();
            TypeRegistry.RegisterType<GraphDataSelectorType>();
        }

        public ExpressionComputer(ProjectStorage projectStorage)
        {
            _expressionService = new ExpressionService(projectStorage);
            _expressionParser = new ExpressionParser(projectStorage);
        }

        // Sets up and compiles expression for this ExpressionComputer instance.
        // Is very computationally expensive, should be called only when really needed.
        public void SetAndCompileExpression(string exprStr, string[] availableVariables)
        {
            if (string.IsNullOrWhiteSpace(exprStr))
                throw new ArgumentException("Expression must not be empty.");
            exprStr = _expressionParser.ConvertExpressionString(exprStr, availableVariables);
            // The parser wraps the result in ReturnValueOrNan, so the compiled code always returns
            // a double.
            _compiledExpression = new CompiledExpression<double>(exprStr) { TypeRegistry = TypeRegistry };
            // Scope compilation lets the generated GetGraphData and GetVariable calls resolve
            // against the ExpressionService instance passed at evaluation time.
            _evaluationFunction = _compiledExpression.ScopeCompile<ExpressionService>();
        }

        // Computes value of the Expression at specific global frame index. Returns null if the result is undefined.
        public double? Compute(int globalFrameIndex, string expressionName, Dictionary<string, double?> variables)
        {
            if (_evaluationFunction == null)
                throw new InvalidOperationException($"{nameof(SetAndCompileExpression)}() must be called first.");
            // The service is reused across calls, so parameters must be set before every
            // evaluation.
            _expressionService.SetParameters(globalFrameIndex, expressionName, variables);
            double result = _evaluationFunction(_expressionService);
            // NaN is the expression-level marker for undefined and is mapped to null for callers.
            return double.IsNaN(result) ? (double?)null : result;
        }
    }
}
