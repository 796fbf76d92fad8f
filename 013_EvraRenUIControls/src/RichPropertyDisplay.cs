using System.Windows.Forms;

namespace EvraRen.UI.Controls
{
    /// <summary>
    /// Shows the public properties of <see cref="PropertyObject"/> by category, with the description of
    /// the selected one, and edits them in place on that object.
    /// </summary>
    public class RichPropertyDisplay : UserControl
    {
        private readonly PropertyGrid _propertyGrid;

        public RichPropertyDisplay()
        {
            _propertyGrid = new PropertyGrid
            {
                Dock = DockStyle.Fill,
                HelpVisible = true,
                ToolbarVisible = false,
                PropertySort = PropertySort.Categorized
            };
            Controls.Add(_propertyGrid);
        }

        /// <summary>
        /// The object shown. Assigning the same object again shows its current values.
        /// </summary>
        public object PropertyObject
        {
            get { return _propertyGrid.SelectedObject; }
            set
            {
                _propertyGrid.SelectedObject = value;
                _propertyGrid.Refresh();
            }
        }
    }
}
