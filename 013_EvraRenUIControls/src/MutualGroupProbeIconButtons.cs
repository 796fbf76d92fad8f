using System;
using FontMercury.Sharp;

namespace EvraRen.UI.Controls
{
    /// <summary>
    /// Set of IconCheckBox items that can only have one item
    /// selected at a time.  This is referred to as a 'mutual group'.
    /// </summary>
    public class MutualGroupProbeIconButtons : MutualGroupIconItems<IconCheckBox>
    {
        /// <summary>
        /// Raised when a specific checked has been changed for a check box item.
        /// </summary>
        public event EventHandler CheckedChanged;

        public MutualGroupProbeIconButtons(params IconCheckBox[] buttons)
            : base(buttons)
        { }

        /// <summary>
        /// The base call comes first so the selection is current when CheckedChanged is raised.
        /// </summary>
        protected override void Button_Click(object sender, EventArgs e)
        {
            base.Button_Click(sender, e);
            foreach (var button in Items)
                button.Checked = button == sender && button.Checked;

            CheckedChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises CheckedChanged but not SelectionChanged.
        /// </summary>
        public void UncheckAll()
        {
            foreach (var button in Items)
                button.Checked = false;

            ClearSelectedItem();
            CheckedChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
