using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using FontMercury.Sharp;

namespace EvraRen.UI.Controls
{
    /// <summary>
    /// Set of IconMenuItem derived ToolStripMenuItems that can only have one item
    /// selected at a time.  This is referred to as a 'mutual group'.
    /// </summary>
    /// <typeparam name="T">Type which extends the ToolStripMenuItem class.</typeparam>
    public class MutualGroupItems<T> where T : ToolStripMenuItem
    {
        /// <summary>
        /// The caller's array is kept as given, so later changes to that array affect the group.
        /// </summary>
        private readonly T[] _buttons;

        private T _selectedItem;

        /// <summary>
        /// Gets a list of all the items.
        /// </summary>
        public IList<T> Items => _buttons;

        /// <summary>
        /// Gets or sets the selected item in the group.
        /// </summary>
        public T SelectedItem
        {
            get { return _selectedItem; }
            internal set
            {
                // Null is allowed and clears the selection through Button_Click, because no item
                // matches null.
                if (value != null && !CheckIfExists(value))
                    throw new InvalidOperationException(value.Text + " does not exist in mutual group buttons.");
                
                // Reuses the click path so SelectionChanged is raised the same way as for a user
                // click.
                Button_Click(value, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Raised when the selected item has changed.
        /// </summary>
        public event EventHandler SelectionChanged;

        /// <summary>
        /// Handlers are attached and never detached, so the group lives as long as its items do.
        /// </summary>
        public MutualGroupItems(params T[] buttons)
        {
            _buttons = buttons;
            foreach (var button in buttons)
                button.Click += Button_Click;
        }

        /// <summary>
        /// Determine if a specific item is a member of the mutual group.
        /// </summary>
        /// <param name="item">Item to check for.</param>
        /// <returns>True if the item is a member of the group, false if not found. </returns>
        private bool CheckIfExists(T item)
        {
            return _buttons.Contains(item);
        }

        protected void ClearSelectedItem()
        {
            _selectedItem = null;
        }

        protected virtual void Button_Click(object sender, EventArgs e)
        {
            // Clicking the item that is already selected raises nothing.
            if (_selectedItem == sender)
                return;

            // Any sender that is not in the group clears the selection, and SelectionChanged is
            // still raised.
            _selectedItem = _buttons.FirstOrDefault(button => button == sender);
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
