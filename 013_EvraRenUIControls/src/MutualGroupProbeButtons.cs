using System;
using FontMercury.Sharp;

namespace EvraRen.UI.Controls
{
    /// <summary>
    /// Set of IconMenuItems that can only have one item
    /// selected at a time.  This is referred to as a 'mutual group'.
    /// </summary>
    public class MutualGroupProbeButtons : MutualGroupItems<IconMenuItem>
    {
        /// <summary>
        /// Raised when a specific checked has been changed for a tool strip menu item.
        /// </summary>
        public event EventHandler CheckedChanged;

        public MutualGroupProbeButtons(params IconMenuItem[] buttons)
            : base(buttons)
        { }

        /// <summary>
        /// The base runs first so SelectedItem is already updated when CheckedChanged fires.
        /// </summary>
        protected override void Button_Click(object sender, EventArgs e)
        {
            base.Button_Click(sender, e);
            foreach (var button in Items)
                button.Checked = button == sender && button.Checked;

            CheckedChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Clears both the check marks and the selection, then raises CheckedChanged but not
        /// SelectionChanged.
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
