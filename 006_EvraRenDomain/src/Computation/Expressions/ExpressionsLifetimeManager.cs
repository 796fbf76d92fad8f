/*
 * Keeps the set of user expressions and variables loaded from the expressions folder and tracks
 * which are active through names held in hidden settings. It compiles the active ones against the
 * project's graph data and evaluates them per frame as an external graph-data source. Variables
 * are ordered before expressions, are compiled without access to other variables, and are
 * evaluated first so that their results can feed the expressions. Compilation must happen before
 * GetGraphData is asked for values.
 */
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Repository;
using EvraRen.LicenseManager;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace EvraRen.Domain.Computation.Expressions
{
    // The main service, which allows to manage user defined expressions (which are represented by the ValueExpression class).
    public sealed class ExpressionsLifetimeManager
        : PresetActivityManager<ValueExpression>, IExternalGraphDataProvider
    {
        private readonly ILicenseMapper _licenseMapper;
        private readonly ProjectStorage _projectStorage;

        internal ExpressionsLifetimeManager(ProjectStorage projectStorage, ILicenseMapper licenseMapper)
        {
            _projectStorage = projectStorage;
            _licenseMapper = licenseMapper;
            var appPaths = new AppFilePaths(licenseMapper);
            // Presets are loaded from disk and then ordered so that variables come first.
            LoadAllFromFolder(appPaths.ExpressionsFolder, appPaths.ExpressionFileExtension);
            SortPresetsByName();
        }

        public void CompileActiveExpressions()
        {
            // updating the variables' active state
            string[] usedVarNames = GetActivePresets()
                .SelectMany(item => item.GetUsedVariableNames()).Distinct().ToArray();
            // A variable stays active only while some active expression references it, so
            // variables that are no longer used are switched off here before compiling.
            foreach (var variable in Presets.Where(item => item.IsVariable))
                variable.IsActive = usedVarNames.Contains(variable.Name);
            // Lists every variable preset, active or not.
            string[] availableVariables = GetAvailableVariableNames();
            // Compile is called with exceptions suppressed, so a faulty expression only stores its
            // error message and the others still compile. Variables get an empty list, so any
            // @name token inside a variable fails to compile.
            GetActivePresets().ForEach(expr =>
                expr.Compile(_projectStorage, expr.IsVariable ? new string[0] : availableVariables, false));
        }

        public ValueExpression AddExpression(string name)
        {
            var categorizedUnit = new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Arbitrary, GraphDataCategoryType.Expressions);
            // A new expression starts empty, inactive and not a variable, with an arbitrary unit
            // in the expressions category.
            return AddExpression(name, string.Empty, false, categorizedUnit, false);
        }

        private ValueExpression AddExpression(string name, string exprStr, bool isVariable, CategorizedGraphPhysicalUnit categorizedUnit, bool isActive)
        {
            if (string.IsNullOrWhiteSpace(name))
                throw new System.ArgumentException("Invalid expression name. Must not be empty.");
            var newExpression = new ValueExpression(this, name, exprStr, isVariable, categorizedUnit)
            {
                IsActive = isActive
            };
            AddPreset(newExpression);
            return newExpression;
        }

        public void UpdateExpression(ValueExpression oldExpression, string name, string exprStr, bool isVariable, CategorizedGraphPhysicalUnit categorizedUnit)
        {
            // The replacement keeps the old activity state, which is read through the manager
            // under the old name.
            var newExpression = new ValueExpression(this, name, exprStr, isVariable, categorizedUnit)
            {
                IsActive = oldExpression.IsActive
            };
            UpdatePresetAndSave(oldExpression, newExpression);
            // recompile the old expression (the new one has not been compiled yet)
            string[] availableVariables = oldExpression.IsVariable ? new string[0] : GetAvailableVariableNames();
            // Exceptions are rethrown here so the caller sees a compilation error in the edited
            // expression.
            oldExpression.Compile(_projectStorage, availableVariables, true);
        }

        public void DeleteExpression(ValueExpression expr)
        {
            // Deactivating before deletion removes the name from the stored active names.
            expr.IsActive = false;
            Delete(expr);
        }

        public ValueExpression ImportExpression(string filePath, bool isActive)
        {
            var loadedExpr = LoadFromFile(filePath);
            if (loadedExpr == null)
                throw new System.ArgumentException("Specified expression cannot be loaded.");
            var loadedCategorizedUnit = new CategorizedGraphPhysicalUnit(loadedExpr.Unit, loadedExpr.Category);
            // The import adds a fresh preset built from the loaded fields instead of reusing the
            // loaded instance.
            var addedExpr = AddExpression(loadedExpr.Name, loadedExpr.ExprStr, loadedExpr.IsVariable, loadedCategorizedUnit, isActive);
            // recompile the expression to account for imported variables (an already made variable might have been imported)
            string[] availableVariables = loadedExpr.IsVariable ? new string[0] : GetAvailableVariableNames();
            // The instance added to the presets is compiled and returned.
            addedExpr.Compile(_projectStorage, availableVariables, true);
            return addedExpr;
        }

        public override ValueExpression LoadFromFile(string filePath)
        {
            var loadedExpression = base.LoadFromFile(filePath);
            if (loadedExpression != null)
            {
                loadedExpression.SetManager(this);
                // The name comes from the file name rather than from stored data, so a file named
                // after Foo loads as Foo.
                loadedExpression.Name = Path.GetFileNameWithoutExtension(filePath);
            }
            return loadedExpression;
        }

        protected override ICollection<string> GetActivePresetNames()
        {
            return SettingsLocator.Instance.GetSettings<HiddenSettings>().ActiveExpressionNames;
        }

        protected override string GetFilePath(ValueExpression expr)
        {
            if (string.IsNullOrEmpty(expr.Name))
                throw new System.ArgumentException("Invalid expression name. Must not be empty.");
            var appPaths = new AppFilePaths(_licenseMapper);
            // The path is the folder plus "<name>.<extension>", matching the naming that
            // LoadFromFile reads back.
            return Path.Combine(appPaths.ExpressionsFolder, $"{expr.Name}.{appPaths.ExpressionFileExtension}");
        }

        protected override void SortPresetsByName()
        {
            // OrderByDescending on a bool puts true first, so variables precede expressions and
            // each group is sorted by name.
            PresetList = PresetList.OrderByDescending(preset => preset.IsVariable)
                .ThenBy(preset => preset.Name).ToList();
        }

        private string[] GetAvailableVariableNames()
        {
            return Presets.Where(item => item.IsVariable).Select(item => item.Name).ToArray();
        }

        public ExternalDataBackstopType AssociatedBackstopType => ExternalDataBackstopType.Expressions;

        public IReadOnlyList<GraphDataUnitBase> GetGraphData(int frameIndex, bool isReference)
        {
            var units = new List<GraphDataUnitBase>();
            var variables = new Dictionary<string, double?>();
            // Variables must be computed first since the regular expressions may access the results via the 'GetVariable' parser method.
            foreach (var expression in GetActivePresets().Where(item => item.IsVariable))
            {
                // Variables are computed without a dictionary, matching their compilation without
                // variable access.
                double? value = expression.Compute(frameIndex, isReference, null);
                var graphDataUnit = new ExpressionGraphDataUnit(value, expression.Name, expression.IsVariable,
                    expression.Unit, expression.Category, expression.InitalErrorMessage);
                units.Add(graphDataUnit);
                // Dictionary.Add throws if two active variables share a name.
                variables.Add(expression.Name, value);
            }
            foreach (var expression in GetActivePresets().Where(item => !item.IsVariable))
            {
                // Each non-variable receives all variable results for this frame, including nulls
                // for undefined ones.
                var graphDataUnit = new ExpressionGraphDataUnit(expression.Compute(frameIndex, isReference, variables),
                    expression.Name, expression.IsVariable, expression.Unit, expression.Category, expression.InitalErrorMessage);
                units.Add(graphDataUnit);
            }
            // The returned units list variables first, then the other expressions.
            return units.ToArray();
        }

        public void UpdateSourceGraphDataIndices()
        {
            // Compiled code embeds series indices, so every active expression is recompiled when
            // the source graph data changes.
            CompileActiveExpressions();
        }
    }
}
