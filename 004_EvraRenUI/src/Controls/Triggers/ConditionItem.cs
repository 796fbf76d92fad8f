/*
 * Edits one trigger condition as a row of series, comparison type and numeric threshold, and
 * converts between those controls and a TriggerCondition through the Condition property. The
 * series list comes from SetGraphDataSeries, which clears the combo, so it should run before
 * Condition is assigned or the selection is lost. IsSecondary swaps the leading label for a remove
 * button, and that button's click is forwarded as RemoveConditionPressed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Triggers;
using EvraRen.Utilities;

namespace EvraRen.UI.Controls.Triggers
{
    public partial class ConditionItem : UserControl
    {
        public ConditionItem()
        {
            this.InitializeComponent();
            this._comparisonTypeCmb.DataSource = Enum.GetValues(typeof(ValueComparisonType));

            this.RegisterUiEvents();
        }


        private void RegisterUiEvents()
        {
            this._removeConditionBtn.Click += this.RemoveConditionBtn_Click;
        }

        public bool IsSecondary
        {
            get { return this._removeConditionBtn.Visible; }
            set
            {
                this._ifLbl.Visible = !value;
                this._removeConditionBtn.Visible = value;
            }
        }


        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TriggerCondition Condition
        {
            get
            {
                return new TriggerCondition
                {
                    SeriesIdentifier = _graphDataCmb.SelectedItem as GraphDataSeriesIdentifier,
                    ComparisonType = (ValueComparisonType)this._comparisonTypeCmb.SelectedItem,
                    Value = (double)this._valueNum.Value
                };
            }
            set
            {
                // A DropDownList combo cannot select an item that is absent from its list, so a
                // series not yet offered is appended first. A null series skips the add and clears
                // the selection on the next line.
                if (value.SeriesIdentifier != null && !_graphDataCmb.Items.Contains(value.SeriesIdentifier))
                {
                    _graphDataCmb.Items.Add(value.SeriesIdentifier);
                }
                _graphDataCmb.SelectedItem = value.SeriesIdentifier;
                this._comparisonTypeCmb.SelectedItem = value.ComparisonType;
                this._valueNum.SetValueSafely((decimal)value.Value);
            }
        }

        public void SetGraphDataSeries(IEnumerable<GraphDataSeriesIdentifier> graphDataSeries)
        {
            _graphDataCmb.Items.Clear();
            // OfType<object> boxes the identifiers for AddRange and leaves out null entries.
            _graphDataCmb.Items.AddRange(graphDataSeries.OfType<object>().ToArray());
        }

        private void RemoveConditionBtn_Click(object sender, EventArgs e)
        {
            this.RemoveConditionPressed?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler RemoveConditionPressed;
    }
}
