/*
 * Holds one user expression or variable. Its text, unit, category and variable flag are serialised
 * under short data-contract names, while its name comes from the file and its active state lives
 * in the owning manager. Compile builds a fresh computer and, when asked to, records an error
 * instead of throwing. Compute returns null for an expression that failed to compile or that
 * failed to evaluate on a reference frame.
 */
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.Repository;
using EvraRen.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace EvraRen.Domain.Computation.Expressions
{
    [DataContract(Name = "VE")]
    public class ValueExpression : IManagedPreset
    {
        // tokens used in user level expression specification (these are extended later to denote specific variables, constants and data units)
        // note that the values of these constants are involved in the serialisation process 
        // so they should not be modified without a good reason
        public const char ReferenceDelimiter = '$';
        public const char DeformedDelimiter = '#';
        public const char PreviousDelimiter = '&';
        public const char VariableDelimiter = '@';
        public const char ParameterSeparator = ',';

        public static readonly char[] AllReservedCharacters =
        {
            ReferenceDelimiter, DeformedDelimiter, PreviousDelimiter, VariableDelimiter, ParameterSeparator
        };

        /// <summary>
        /// Joined with ", " for display, giving "$, #, &amp;, @, ,".
        /// </summary>
        public static readonly string AllReservedCharactersAsUiString =
            string.Join(", ", AllReservedCharacters);

        private ExpressionComputer _computer;
        private IActivityPresetManager _manager;

        internal ValueExpression(IActivityPresetManager manager, string name, string exprStr, bool isVariable, CategorizedGraphPhysicalUnit categorizedUnit)
        {
            SetManager(manager);
            Name = name;
            ExprStr = exprStr;
            Unit = categorizedUnit.Unit;
            IsVariable = isVariable;
            Category = categorizedUnit.Category;
        }

        /// <summary>
        /// Activity is looked up by name in the manager, so renaming an expression changes which
        /// stored state it reads.
        /// </summary>
        public bool IsActive
        {
            get { return _manager.IsPresetNameActive(Name); }
            set { _manager.SetPresetNameAsActive(Name, value); }
        }

        [DataMember(Name = "VES")]
        public string ExprStr { get; private set; }

        [DataMember(Name = "VEV")]
        public bool IsVariable { get; private set; }

        [DataMember(Name = "VEU")]
        public GraphPhysicalUnit Unit { get; private set; }

        [DataMember(Name = "VEC")]
        public GraphDataCategoryType Category { get; private set; }

        public string InitalErrorMessage { get; private set; }

        public string Name { get; set; }

        public void SetManager(IActivityPresetManager manager)
        {
            // A null manager is rejected because IsActive dereferences it.
            _manager = manager ?? throw new ArgumentNullException(nameof(manager));
        }

        public void AssignFrom(IPreset preset)
        {
            var expression = preset as ValueExpression;
            if (expression == null)
                throw new ArgumentException("Only ValueExpression preset can be assigned!");
            Name = expression.Name;
            ExprStr = expression.ExprStr;
            IsVariable = expression.IsVariable;
            Unit = expression.Unit;
            Category = expression.Category;
            // The compiled computer and the manager are shared with the source instead of being
            // rebuilt.
            _computer = expression._computer;
            _manager = expression._manager;
        }

        /// <summary>
        /// Data-contract deserialisation leaves a missing member at its default value, so a zero
        /// category is turned into Generic.
        /// </summary>
        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context)
        {
            // older expressions were saved without the Category option
            if (Convert.ToInt32(Category) == 0)
                Category = GraphDataCategoryType.Generic;
        }

        public override string ToString()
        {
            return Name;
        }

        internal string[] GetUsedVariableNames()
        {
            if (IsVariable)
                return new string[0];

            // Uses the same odd-index split as the parser, so "@a@+@b@*@a@" yields a and b once
            // duplicates are removed.
            var splitArray = ExprStr.Split(VariableDelimiter);
            var variableList = new List<string>();
            for (int i = 1; i < splitArray.Length; i += 2) // iterate through all odd strings in the splitted array
                variableList.Add(splitArray[i]);
            return variableList.DistinctBy(item => item).ToArray();
        }

        internal void Compile(ProjectStorage projectStorage, string[] availableVariables, bool throwExceptions)
        {
            // Clearing the message first lets a successful recompile make a previously broken
            // expression computable again.
            InitalErrorMessage = null;
            _computer = new ExpressionComputer(projectStorage);
            try
            {
                _computer.SetAndCompileExpression(ExprStr, availableVariables);
            }
            catch (Exception exception)
            {
                InitalErrorMessage = exception.Message;
                if (throwExceptions)
                    throw;
            }
        }

        internal double? Compute(int frameIndex, bool isReference, Dictionary<string, double?> variables)
        {
            if (_computer == null)
                throw new InvalidOperationException("Workflow error - attempting to evaluate an expression, which was never compiled in the first place!");
            // A stored compile error or earlier runtime error short-circuits evaluation to null.
            if (InitalErrorMessage != null)
                return null;
            try
            {
                return _computer.Compute(frameIndex, Name, variables);
            }
            catch (Exception exception)
            {
                // Only a failure on the reference frame is remembered, and it makes every later
                // Compute return null until the next Compile. A failure on any other frame gives
                // null for that frame only.
                if (isReference)
                    InitalErrorMessage = exception.Message;
                return null;
            }
        }
    }
}
