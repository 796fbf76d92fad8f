using System;
using System.Collections.Generic;
using System.Linq;
using FontMercury.Sharp;

namespace EvraRen.UI.Controls
{
    /// <summary>
    /// Set of IconCheckBox derived Controls that can only have one item
    /// selected at a time.  This is referred to as a 'mutual group'.
    /// </summary>
    /// <typeparam name="T">Type which extends the IconCheckBox class.</typeparam>
    public class MutualGroupIconItems<T> where T : IconCheckBox
    {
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
                // Null is allowed and clears the selection, because Button_Click finds no matching
                // item.
                if (value != null && !CheckIfExists(value))
                    throw new InvalidOperationException(value.Text + " does not exist in mutual group buttons.");

                // Uses the same path as a user click so SelectionChanged fires the same way.
                Button_Click(value, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Raised when the selected item has changed.
        /// </summary>
        public event EventHandler SelectionChanged;

        /// <summary>
        /// The caller's array is stored and the Click handlers are never removed.
        /// </summary>
        public MutualGroupIconItems(params T[] buttons)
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
            // Repeating a click on the selected item raises nothing.
            if (_selectedItem == sender)
                return;

            // A sender outside the group leaves the selection null, and the event still fires.
            _selectedItem = _buttons.FirstOrDefault(button => button == sender);
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
