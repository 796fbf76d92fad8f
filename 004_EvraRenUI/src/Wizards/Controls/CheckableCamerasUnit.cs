/*
 * Wraps a CamerasUnit with its add icon hidden, next to a check box that edits the unit's
 * IsEssential flag.
 */
using System;
using System.Windows.Forms;

namespace EvraRen.UI.Wizards.Controls
{
    public partial class CheckableCamerasUnit : UserControl
    {
        private readonly CamerasUnit _camerasUnit;

        public CheckableCamerasUnit(CamerasUnit camerasUnit)
        {
            InitializeComponent();
            _camerasUnit = camerasUnit;
            _camerasUnit.SetAddCameraIconVisible(false);
            _flowPanel.Controls.Add(camerasUnit);
            // The box is set from the unit before the handler is attached, so this initial value
            // is not written back to the previews.
            _isBlocking.Checked = camerasUnit.IsEssential;
            _isBlocking.CheckedChanged += IsBlocking_CheckedChanged;
        }

        private void IsBlocking_CheckedChanged(object sender, EventArgs e)
        {
            _camerasUnit.IsEssential = _isBlocking.Checked;
        }
    }
}
