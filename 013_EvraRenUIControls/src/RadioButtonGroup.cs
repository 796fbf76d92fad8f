using System;
using System.Windows.Forms;
using System.Linq;

namespace EvraRen.UI.Controls
{
    /// <summary>
    /// Acts like a set of radio buttons where there can only be one item
    /// selected at a time.  Group of buttons is referred to as a 'mutual group'.
    /// </summary>
    public class RadioButtonGroup
    {
        private readonly RadioButton[] _buttons;

        public RadioButtonGroup(params RadioButton[] buttons)
        {
            _buttons = buttons;
            foreach (RadioButton button in _buttons)
            {
                button.Click += Button_Click;
                // Listens to CheckedChanged as well, so changes made in code update SelectedIndex.
                button.CheckedChanged += Button_Click;
            }
        }

        public RadioButton[] Buttons => _buttons;

        public RadioButton SelectedItem => _buttons.FirstOrDefault(item => item.Checked);

        /// <summary>
        /// Starts at 0 even when no button is checked, so selecting the first button raises no
        /// event at first.
        /// </summary>
        public int SelectedIndex { get; private set; }

        public event EventHandler SelectedItemChanged;

        private void Button_Click(object sender, EventArgs e)
        {
            var oldSelectedIndex = SelectedIndex;

            for (int index = 0; index < _buttons.Length; index++)
            {
                if (_buttons[index] == sender)
                    SelectedIndex = index;
            }
            // A button that is unchecked still counts as the sender, so SelectedIndex follows the
            // last button that changed and not always the checked one.
            if (oldSelectedIndex != SelectedIndex)
                SelectedItemChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
