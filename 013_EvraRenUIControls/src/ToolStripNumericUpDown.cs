using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using EvraRen.Utilities;

namespace EvraRen.UI.Controls
{
    /// <summary>
    /// Numeric up down control which can be positioned on a toolbar.
    /// </summary>
    [ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.ToolStrip)]
    public class ToolStripNumericUpDown : ToolStripControlHostWithParameterLessConstructor
    {
        /// <summary>
        /// The hosted control is always a NumericUpDown, so the cast in NumericUpDownControl never
        /// yields null for this type.
        /// </summary>
        public ToolStripNumericUpDown() : base(new NumericUpDown())
        { }

        private NumericUpDown NumericUpDownControl => Control as NumericUpDown;

        public decimal Value
        {
            get
            {
                return NumericUpDownControl.Value;
            }
            set
            {
                // Goes through SetValueSafely rather than assigning Value directly, so
                // out-of-range input is left to that helper instead of throwing here.
                NumericUpDownControl.SetValueSafely(value);
            }
        }

        /// <summary>
        /// These pass straight through to the hosted control; setting Minimum or Maximum can change
        /// Value, which raises ValueChanged.
        /// </summary>
        public int DecimalPlaces
        {
            get { return NumericUpDownControl.DecimalPlaces; }
            set { NumericUpDownControl.DecimalPlaces = value; }
        }

        public decimal Minimum
        {
            get { return NumericUpDownControl.Minimum; }
            set { NumericUpDownControl.Minimum = value; }
        }

        public decimal Maximum
        {
            get { return NumericUpDownControl.Maximum; }
            set { NumericUpDownControl.Maximum = value; }
        }

        protected override void OnSubscribeControlEvents(Control c)
        {
            //We need to call the base first and make sure that all events we care about are listed in our
            //OnSubscribeControlEvents and OnUnSubscribeControlEvents
            base.OnSubscribeControlEvents(c);

            //Add in any event handling, here we are hooking up to the numeric up down control's
            //ValueChanged event
            ((NumericUpDown)c).ValueChanged += OnValueChanged;
        }

        protected override void OnUnsubscribeControlEvents(Control c)
        {
            //We need to call the base first and make sure that all events we care about are listed in our
            //OnSubscribeControlEvents and OnUnSubscribeControlEvents
            base.OnUnsubscribeControlEvents(c);

            //Remove any event handling, here we are unhooking from the numeric up down control's
            //ValueChanged event so we don't leak the event
            ((NumericUpDown)c).ValueChanged -= OnValueChanged;
        }

        /// <summary>
        ///     Event for notifying when our Value property changes
        /// </summary>
        /// <remarks>
        ///     We do not expose the inner controls ValueChanged event since it can
        ///     also fire when the inner control is destroyed, which may or may not
        ///     have been the developers intention
        /// </remarks>
        public event EventHandler ValueChanged;

        /// <summary>
        /// Re-raises the inner event with this item as the sender, so handlers see the toolbar item
        /// and not the inner control.
        /// </summary>
        private void OnValueChanged(object sender, EventArgs e)
        {
            ValueChanged?.Invoke(this, e);
        }

    }
}
