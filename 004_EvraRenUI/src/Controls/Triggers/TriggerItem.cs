/*
 * Edits one trigger as a row of condition items joined by and/or operator items, followed by
 * exactly one effect item. The constructor passes the data series and scene frame rates into the
 * designer's rows. AddCondition inserts an operator and a condition ahead of the add button and
 * effect, so the effect always stays last. The Trigger getter reads the rows back into
 * TriggerParameters; the setter first grows or shrinks the rows, then copies values in while
 * _syncInProgress suppresses operator propagation. Removing the whole trigger is left to whoever
 * handles RemoveTriggerPressed.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Triggers;
using EvraRen.Utilities;

namespace EvraRen.UI.Controls.Triggers
{
    public partial class TriggerItem : UserControl
    {
        /// <summary>
        /// Kept so that condition rows added later get the same series as the first row.
        /// </summary>
        private readonly GraphDataSeriesIdentifier[] _graphDataSeries;

        /// <summary>
        /// Captured before SetTriggerNumber overwrites the caption, so numbers never pile up, e.g.
        /// "X #1 #2".
        /// </summary>
        private readonly string _localizedTriggerStr;

        /// <summary>
        /// True while rows are being written to; makes NewOperator_OperatorChanged return at once
        /// instead of re-propagating.
        /// </summary>
        private bool _syncInProgress;

        public TriggerItem(GraphDataSeriesIdentifier[] graphDataSeries, DecimalValueAndRange[] sceneFps)
        {
            InitializeComponent();

            _graphDataSeries = graphDataSeries;
            _localizedTriggerStr = _groupBox.Text;

            _conditionItem.SetGraphDataSeries(graphDataSeries);

            _effectItem.SetDomainFps(sceneFps);

            RegisterUiEvents();
        }

        private void RegisterUiEvents()
        {
            _addConditionBtn.Click += (s, e) => AddCondition();
            _removeTriggerBtn.Click += RemoveTriggerBtn_Click;
            // Mono shows a panel's scroll bars only from a layout after its handle exists, and the rows were laid out
            // before it.
            _flowLayout.HandleCreated += (s, e) => _flowLayout.PerformLayout();
        }

        public TriggerParameters Trigger
        {
            get
            {
                ConditionItem[] conditionItems = _flowLayout.Controls.OfType<ConditionItem>().ToArray();
                AndOrItem[] mAndOrItems = _flowLayout.Controls.OfType<AndOrItem>().ToArray();
                EffectItem[] effectItems = _flowLayout.Controls.OfType<EffectItem>().ToArray();

                var trigger = new TriggerParameters();
                trigger.Conditions.AddRange(conditionItems.Select(item => item.Condition));
                // Every operator row carries the same value, so reading the first one is enough; a
                // single condition has no operator row, giving Nop.
                trigger.Operator = mAndOrItems.Length == 0 ? LogicalOperatorType.Nop : mAndOrItems[0].Operator;
                // Single throws unless there is exactly one effect row; AddCondition re-adds the
                // same instance, so the count stays one.
                trigger.Effect = effectItems.Single().Effect;

                return trigger;
            }
            set
            {
                // Rows are added or removed until they match value.Conditions; the designer's first
                // row always stays.
                while (_flowLayout.Controls.OfType<ConditionItem>().Count() < value.Conditions.Count)
                {
                    AddCondition();
                }

                // Example: with 3 rows and 0 conditions, the last row is removed twice, leaving
                // the first; each removal also disposes the operator row before it.
                while (_flowLayout.Controls.OfType<ConditionItem>().Count() > Math.Max(1, value.Conditions.Count))
                {
                    ConditionItem_RemoveConditionPressed(_flowLayout.Controls.OfType<ConditionItem>().Last(), EventArgs.Empty);
                }

                _syncInProgress = true;

                try
                {
                    // id is the row's position; with zero conditions the kept first row is left
                    // unchanged.
                    _flowLayout.Controls.OfType<ConditionItem>().ForEach((item, id) =>
                    {
                        if (id < value.Conditions.Count)
                        {
                            item.Condition = value.Conditions[id];
                        }
                    });
                    // Each assignment may raise OperatorChanged, which the flag set above ignores.
                    _flowLayout.Controls.OfType<AndOrItem>().ForEach(item => item.Operator = value.Operator);
                    _flowLayout.Controls.OfType<EffectItem>().Single().Effect = value.Effect;
                }
                finally
                {
                    _syncInProgress = false;
                }
            }
        }

        public void SetTriggerNumber(int value)
        {
            // For example, a caption "X" and value 2 give "X #2".
            _groupBox.Text = $"{_localizedTriggerStr} #{value}";
        }

        private void AddCondition()
        {
            var newOperator = new AndOrItem();

            AndOrItem[] surroundingAndOrItems = _flowLayout.Controls.OfType<AndOrItem>().ToArray();

            // Only the first operator row stays editable; new ones are disabled and copy its
            // value, keeping all operators equal.
            if (surroundingAndOrItems.Length > 0)
            {
                newOperator.Enabled = false;
                newOperator.Operator = surroundingAndOrItems[0].Operator;
            }

            newOperator.OperatorChanged += NewOperator_OperatorChanged;

            var condition = new ConditionItem { IsSecondary = true };
            condition.SetGraphDataSeries(_graphDataSeries);
            condition.RemoveConditionPressed += ConditionItem_RemoveConditionPressed;

            _flowLayout.SuspendLayout();

            // Controls.Add appends at the end, so the button and effect are taken out and re-added
            // after the new pair.
            _flowLayout.Controls.Remove(_addConditionBtn);
            _flowLayout.Controls.Remove(_effectItem);

            _flowLayout.Controls.Add(newOperator);
            _flowLayout.Controls.Add(condition);

            _flowLayout.Controls.Add(_addConditionBtn);
            _flowLayout.Controls.Add(_effectItem);

            _flowLayout.ResumeLayout();
        }

        private void NewOperator_OperatorChanged(object sender, EventArgs e)
        {
            // Writing Operator on the other rows raises their OperatorChanged, which would
            // otherwise recurse.
            if(_syncInProgress)
            {
                return;
            }

            _syncInProgress = true;

            LogicalOperatorType op = ((AndOrItem)sender).Operator;

            foreach (AndOrItem andOrItem in _flowLayout.Controls.OfType<AndOrItem>())
            {
                if (!ReferenceEquals(andOrItem, sender))
                {
                    andOrItem.Operator = op;
                }
            }

            _syncInProgress = false;
        }

        private void ConditionItem_RemoveConditionPressed(object sender, EventArgs e)
        {
            var conditionItem = (Control) sender;

            _flowLayout.SuspendLayout();

            int conditionItemIndex = _flowLayout.Controls.IndexOf(conditionItem);
            // A secondary condition row is always preceded by its operator row, so index - 1 is
            // that operator; disposing a control removes it from the panel.
            _flowLayout.Controls[conditionItemIndex - 1].Dispose();

            conditionItem.Dispose();

            AndOrItem[] surroundingAndOrItems = _flowLayout.Controls.OfType<AndOrItem>().ToArray();

            if (surroundingAndOrItems.Length > 0)
            {
                // If the editable first operator was removed, the next one takes its place.
                surroundingAndOrItems.First().Enabled = true;
            }

            _flowLayout.ResumeLayout();
        }

        public event EventHandler RemoveTriggerPressed;

        private void RemoveTriggerBtn_Click(object sender, EventArgs e)
        {
            // Passes this control as sender so the owner knows which trigger to remove.
            RemoveTriggerPressed?.Invoke(this, EventArgs.Empty);
        }
    }
}
