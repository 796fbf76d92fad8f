/*
 * Shows a right-click menu for a 3D coordinate system on an OpenGL canvas, offering a Z-axis
 * rotation combo box and a lock toggle. Show stores the coordinate system and fills the controls
 * from it. OnItemClicked then writes the chosen rotation or flips the fixed flag on that stored
 * system, passes the click to the base handler and closes the menu.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EvraRen.Domain.Computation;
using EvraRen.UI.Base.Controls.ContextMenus;
using EvraRen.Utilities;
using OpenGLCanvas2DLib;

namespace EvraRen.UI.Base.Controls.Overlays
{
    public class CoordinateSystem3DContextMenu : AggregatedEnumMenuBase
    {
        private readonly OpenGLCanvas2D _glCanvas;
        private CoordinateSystem3D _coordinateSystem;


        public CoordinateSystem3DContextMenu(OpenGLCanvas2D glCanvas)
            : base(false, null)
        {
            _glCanvas = glCanvas;

            AddNewComboBoxes(CoordinateSystemValueType.RotationInZAxisDeg, true, false);
            AddNewSeparator();

            // Only the lock action is added here, with no license check.
            AddNewMenuItems(CoordinateSystemActionType.LockPosition);
        }


        protected override void OnItemClicked(ToolStripItemClickedEventArgs e)
        {
            switch (e.ClickedItem)
            {
                case ToolStripComboBox comboBox:
                {
                    double? comboBoxValue = GetComboBoxValue(comboBox);

                    if ((CoordinateSystemValueType)comboBox.Tag == CoordinateSystemValueType.RotationInZAxisDeg)
                    {
                        // If the text gives no number, GetValueOrDefault turns the null into 0, so
                        // the rotation is set to 0 degrees.
                        _coordinateSystem.RotationInZAxisDeg = comboBoxValue.GetValueOrDefault();
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException();
                    }

                    goto default;
                }
                case ToolStripMenuItem menuItem:
                {
                    if ((CoordinateSystemActionType)menuItem.Tag == CoordinateSystemActionType.LockPosition)
                    {
                        // The lock item toggles the system's IsFixed flag, which Show also uses
                        // for the checked mark.
                        _coordinateSystem.IsFixed = !_coordinateSystem.IsFixed;
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException();
                    }

                    goto default;
                }
                default:
                    base.OnItemClicked(e);
                    // After the base handling the menu is closed explicitly, for both kinds of
                    // item.
                    Close();
                    break;
            }
        }

        public void Show(CoordinateSystem3D coordinateSystem, PointF imageLocation)
        {
            _coordinateSystem = coordinateSystem;

            ToolStripComboBox comboBox = GetComboBoxOrNull(CoordinateSystemValueType.RotationInZAxisDeg);
            if (comboBox != null)
            {
                comboBox.Text = coordinateSystem.RotationInZAxisDeg.ToStringInUi();
            }

            ToolStripMenuItem lockMenuItem = GetMenuItemOrNull(CoordinateSystemActionType.LockPosition);
            if (lockMenuItem != null)
            {
                lockMenuItem.Checked = coordinateSystem.IsFixed;
            }

            // Image coordinates are truncated to int before being converted to a canvas screen
            // point.
            base.Show(_glCanvas, _glCanvas.ConvertImageToScreenPoint((int)imageLocation.X, (int)imageLocation.Y));
        }
    }
}
