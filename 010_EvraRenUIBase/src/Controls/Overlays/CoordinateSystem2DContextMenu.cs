/*
 * Builds a right-click menu for a 2D coordinate system on an OpenGL canvas, with a distance combo
 * box and toggle items for free editing and position locking. The constructor decides once which
 * items exist: it drops the free-edit item without the measurements license, and drops the lock
 * item when neither displacement license is present. Show must run before any click is handled,
 * because it stores the coordinate system that OnItemClicked later changes and sets each item's
 * enabled and checked state from it. A combo box click sets the distance, a menu item click flips
 * a flag, and every click then goes on to the base handler.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EvraRen.Domain.Computation;
using EvraRen.LicenseManager;
using EvraRen.UI.Base.Controls.ContextMenus;
using EvraRen.Utilities;
using OpenGLCanvas2DLib;
using Point = System.Drawing.Point;

namespace EvraRen.UI.Base.Controls.Overlays
{
    public class CoordinateSystem2DContextMenu : AggregatedEnumMenuBase
    {
        private readonly OpenGLCanvas2D _glCanvas;
        private CoordinateSystem2D _coordinateSystem;


        public CoordinateSystem2DContextMenu(OpenGLCanvas2D glCanvas)
            : base(false, null)
        {
            _glCanvas = glCanvas;

            AddNewComboBoxes(CoordinateSystemValueType.DistanceMm, true, false);
            AddNewSeparator();

            // Starts from every action flag set and clears bits below. For example, with only the
            // static displacement license, FreeEdit is cleared and LockPosition stays.
            CoordinateSystemActionType allActions = FlagEnumHelpers.AllEnums<CoordinateSystemActionType>();

            // Hide actions that require license if not licensed
            ILicenseMapper licenseMapper = RegistrationManager.Instance.CurrentMapper;
            if (!licenseMapper.GetFeatureBool(LicensedFeature.Measurements))
            {
                allActions &= ~CoordinateSystemActionType.FreeEdit;
            }

            // Lock position needs either displacement license, so the item is removed only when
            // both are missing.
            if (!licenseMapper.GetFeatureBool(LicensedFeature.StaticDisplacement) && !licenseMapper.GetFeatureBool(LicensedFeature.DynamicDisplacement))
            {
                allActions &= ~CoordinateSystemActionType.LockPosition;
            }

            AddNewMenuItems(allActions);
        }

        private CoordinateSystem2D CoordinateSystem
        {
            get { return _coordinateSystem; }
            set { _coordinateSystem = value; }
        }


        protected override void OnItemClicked(ToolStripItemClickedEventArgs e)
        {
            // Each case ends with goto default, so the base click handling runs after the
            // coordinate system has been changed.
            switch (e.ClickedItem)
            {
                case ToolStripComboBox comboBox:
                    double? comboBoxValue = GetComboBoxValue(comboBox);

                    if ((CoordinateSystemValueType)comboBox.Tag == CoordinateSystemValueType.DistanceMm)
                    {
                        // Recalculate Matrix
                        if (comboBoxValue.HasValue)
                        {
                            // Reached only when the combo box text parsed to a number; otherwise
                            // the distance stays as it was.
                            CoordinateSystem.ChangeDistanceMm(comboBoxValue.Value, ScaleFactorDistanceChangedSource.ComboBox);
                            // Resets the change source to Undefined right after the change, so
                            // later distance changes are not reported as coming from the combo
                            // box.
                            CoordinateSystem.CurrentScaleFactorDistanceChangedSource = ScaleFactorDistanceChangedSource.Undefined;
                        }
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException();
                    }

                    goto default;
                case ToolStripMenuItem menuItem:
                    switch ((CoordinateSystemActionType)menuItem.Tag)
                    {
                        case CoordinateSystemActionType.FreeEdit:
                            // Both toggles invert the stored flag, so the checked mark set in Show
                            // shows the value from before the click.
                            CoordinateSystem.FreeEditingEnabled = !CoordinateSystem.FreeEditingEnabled;
                            break;
                        case CoordinateSystemActionType.LockPosition:
                            CoordinateSystem.PositionLocked = !CoordinateSystem.PositionLocked;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }

                    goto default;
                default:
                    base.OnItemClicked(e);
                    break;
            }
        }

        public void Show(CoordinateSystem2D coordinateSystem, PointF imageLocation)
        {
            CoordinateSystem = coordinateSystem;

            ToolStripComboBox comboBox = GetComboBoxOrNull(CoordinateSystemValueType.DistanceMm);
            if (comboBox != null)
            {
                // While the position is locked, the distance and free-edit entries are greyed out
                // but still show the current values.
                comboBox.Enabled = !coordinateSystem.PositionLocked;
                comboBox.Text = coordinateSystem.DistanceMm.ToStringInUi();
            }

            // The null checks cover items that the constructor left out for licensing.
            ToolStripMenuItem freeEditMenuItem = GetMenuItemOrNull(CoordinateSystemActionType.FreeEdit);
            if (freeEditMenuItem != null)
            {
                freeEditMenuItem.Enabled = !coordinateSystem.PositionLocked;
                freeEditMenuItem.Checked = coordinateSystem.FreeEditingEnabled;
            }

            ToolStripMenuItem lockMenuItem = GetMenuItemOrNull(CoordinateSystemActionType.LockPosition);
            if (lockMenuItem != null)
            {
                lockMenuItem.Checked = coordinateSystem.PositionLocked;
            }

            // Image coordinates are truncated to int before conversion, so (12.7, 5.9) is
            // converted as (12, 5), and the menu opens at that screen point on the canvas.
            base.Show(_glCanvas, _glCanvas.ConvertImageToScreenPoint((int)imageLocation.X, (int)imageLocation.Y));
        }
    }
}
