/*
 * Supplies the values and functions an expression is evaluated against. SetParameters fixes the
 * frame, the expression's own name and the variable map, and the public members then read graph
 * data for that frame or an earlier one, look up variables, and wrap Math functions and constants
 * under lowercase and mixed-case names. GetFrameIndex chooses the frame. GetPreviousFrameIndex
 * steps one frame toward the reference and, when scene data is complete at the reference, skips
 * frames that lack computed data in any scene. Missing values come back as NaN rather than null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.Repository;

namespace EvraRen.Domain.Computation.Expressions
{
    #pragma warning disable IDE1006 // Naming Styles

    internal class ExpressionService
    {
        private readonly ProjectStorage _projectStorage;
        private string _expressionName;
        private int _momentFrameId;
        /// <summary>
        /// Variable values by name; a null map, an absent name or a null value all read as NaN in
        /// GetVariable.
        /// </summary>
        private Dictionary<string, double?> _variables;
        public double e = Math.E;
        public double E = Math.E;
        public double pi = Math.PI;
        public double Pi = Math.PI;
        public double PI = Math.PI;

        public ExpressionService(ProjectStorage projectStorage)
        {
            _projectStorage = projectStorage;
        }

        /// <summary>
        /// Must be called before any lookup, because GetFrameIndex and GetPrevious read these
        /// fields; a negative index selects the last frame in FrameStorage.
        /// </summary>
        internal void SetParameters(int index, string name, Dictionary<string, double?> variables)
        {
            _momentFrameId = index;
            _expressionName = name;
            _variables = variables;
        }

        public double GetGraphData(int index, bool isRefNotDef)
        {
            var frameIndex = GetFrameIndex(isRefNotDef);
            return GetGraphDataValue(index, frameIndex);
        }

        /// <summary>
        /// Returns initValue on the reference frame, where there is no earlier frame; otherwise
        /// reads the series from the frame one step nearer the reference.
        /// </summary>
        public double GetGraphData(int index, double initValue)
        {
            var frameIndex = GetFrameIndex(false);
            if (frameIndex == _projectStorage.ReferenceFrameIndexOrNegative)
            {
                return initValue;
            }

            frameIndex = GetPreviousFrameIndex(frameIndex);
            return GetGraphDataValue(index, frameIndex);
        }

        public double GetPrevious(double initValue)
        {
            var frameIndex = GetFrameIndex(false);
            if (frameIndex == _projectStorage.ReferenceFrameIndexOrNegative)
            {
                return initValue;
            }

            frameIndex = GetPreviousFrameIndex(frameIndex);

            // Handling external providers - expressions should go through all preceding backstops except for
            // other ones.
            var step = _projectStorage.ReferenceFrameIndexOrNegative < frameIndex ? 1 : -1;
            // Touches every frame from the reference up to, but not including, the previous frame,
            // in either direction, and discards the results; e.g. reference 0 and previous 3 reads
            // frames 0, 1 and 2.
            for (int i = _projectStorage.ReferenceFrameIndexOrNegative; i != frameIndex; i += step)
            {
                _ = _projectStorage.GetGraphData(i, ExternalDataBackstopType.None);
            }

            // Reads the unit stored under this expression's own name, so previous() yields the
            // expression's own result at the preceding frame; a missing unit gives NaN.
            var gdu = _projectStorage.GetGraphData(frameIndex, ExternalDataBackstopType.None)
                .GetExpressionGraphDataUnit(_expressionName);
            if (gdu == null)
            {
                return double.NaN;
            }

            return ReturnValueOrNan(gdu.DataValue);
        }

        public double GetVariable(string variableName)
        {
            return _variables == null || !_variables.ContainsKey(variableName) ? double.NaN : ReturnValueOrNan(_variables[variableName]);
        }

        /// <summary>
        /// The two overloads let callers pass nullable or plain doubles alike, with null becoming
        /// NaN.
        /// </summary>
        public double ReturnValueOrNan(double? value) => value ?? double.NaN;

        public double ReturnValueOrNan(double value) => value;

        public double abs(double value) => Math.Abs(value);

        public double acos(double value) => Math.Acos(value);

        public double asin(double value) => Math.Asin(value);

        public double atan(double value) => Math.Atan(value);

        public double atan2(double y, double x) => Math.Atan2(y, x);

        public double ceiling(double value) => Math.Ceiling(value);

        public double cos(double value) => Math.Cos(value);

        public double cosh(double value) => Math.Cosh(value);

        public double exp(double value) => Math.Exp(value);

        public double floor(double value) => Math.Floor(value);

        public double log(double value) => Math.Log(value);

        public double log(double a, double newBase) => Math.Log(a, newBase);

        public double log10(double value) => Math.Log10(value);

        public double max(double val1, double val2) => Math.Max(val1, val2);

        public double min(double val1, double val2) => Math.Min(val1, val2);

        public double pow(double a, double power) => Math.Pow(a, power);

        public double round(double value) => Math.Round(value);

        public double sign(double value) => Math.Sign(value);

        public double sin(double value) => Math.Sin(value);

        public double sinh(double value) => Math.Sinh(value);

        public double sqrt(double value) => Math.Sqrt(value);

        public double tan(double value) => Math.Tan(value);

        public double tanh(double value) => Math.Tanh(value);

        public double truncate(double value) => Math.Truncate(value);

        public double previous(double initValue) => GetPrevious(initValue);

        /// <summary>
        /// Averages only the non-NaN arguments, e.g. avg(1, NaN, 3) gives 2; no arguments, or only
        /// NaN ones, gives NaN.
        /// </summary>
        public double avg(params double[] values)
        {
            var res = values.Where(item => !double.IsNaN(item)).ToArray();
            return res.Length == 0 ? double.NaN : res.Average();
        }

        /// <summary>
        /// Picks the reference frame when isRefNotDef is true, otherwise the moment set by
        /// SetParameters, or the last stored frame if that is negative.
        /// </summary>
        private int GetFrameIndex(bool isRefNotDef)
        {
            if (isRefNotDef)
            {
                return _projectStorage.ReferenceFrameIndexOrNegative;
            }

            if (_momentFrameId < 0)
            {
                return _projectStorage.FrameStorage.Count - 1;
            }

            return _momentFrameId;
        }

        private int GetPreviousFrameIndex(int currentFrameIndex)
        {
            // Scene skipping is turned on only when the project has data and every scene has
            // computed data at the reference frame, so the loop below can always fall back on the
            // reference.
            bool checkScenes = !_projectStorage.IsEmpty && _projectStorage.SceneStorages.All(item => item.ComputedData[_projectStorage.ReferenceFrameIndexOrNegative] != null);
            do
            {
                // Moves one frame toward the reference, down when above it and up otherwise; e.g.
                // reference 2 and current 5 gives 4.
                currentFrameIndex = currentFrameIndex > _projectStorage.ReferenceFrameIndexOrNegative ? currentFrameIndex - 1 : currentFrameIndex + 1;
                if (!checkScenes)
                {
                    return currentFrameIndex;
                }

                // If all scene storages have non-empty data for index currentFrameIndex
                if (_projectStorage.SceneStorages.All(item => item.ComputedData[currentFrameIndex] != null))
                {
                    return currentFrameIndex;
                }
            }
            while (currentFrameIndex != _projectStorage.ReferenceFrameIndexOrNegative);

            // Something is really wrong - even the reference image doesn't have any data!
            throw new InvalidOperationException("No moment with computed data was found!");
        }

        /// <summary>
        /// An empty project has no frames, so the reference graph data is read in place of
        /// frameIndex; a null DataValue becomes NaN.
        /// </summary>
        private double GetGraphDataValue(int graphDataIndex, int frameIndex)
        {
            var gdu = (_projectStorage.IsEmpty
                    ? _projectStorage.GetReferenceGraphData(ExternalDataBackstopType.Expressions)
                    : _projectStorage.GetGraphData(frameIndex, ExternalDataBackstopType.Expressions))
                .GetGraphDataUnitByIndex(graphDataIndex);

            return ReturnValueOrNan(gdu.DataValue);
        }
    }

    #pragma warning restore IDE1006 // Naming Styles
}
