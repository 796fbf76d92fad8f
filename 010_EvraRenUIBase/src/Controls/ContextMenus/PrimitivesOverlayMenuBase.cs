/*
 * Context menu shown over a 2D OpenGL canvas for one primitive of a fixed type, turning use of its
 * menu items, text box and combo boxes into edits on a ReferenceTrackedData instance. A derived
 * class picks the primitive with SetPrimitiveIndex and opens the menu with Show. Show first syncs
 * the graph data check marks with that primitive, then places the menu at the screen point of an
 * image location. Every item click goes through OnItemClicked, which dispatches first on the
 * item's control kind and then on the enum value in its Tag, ending in a modifier call or a direct
 * property change. The menu stays open after a click unless the handler sets _forceClosure, which
 * OnClosing consumes to let exactly one close through.
 */
using EvraRen.Domain.Computation.Expressions;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.UI.Base.Dialogs;
using EvraRen.UI.Controls.Properties;
using EvraRen.Utilities;
using OpenGLCanvas2DLib;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace EvraRen.UI.Base.Controls.ContextMenus
{
    /// <summary>
    /// Builds no items itself; it reads them back through the base helpers GetMenuItemOrNull,
    /// GetComboBoxOrNull, GetComboBoxValue and DisplayedValueItems, so the Tag values and item
    /// order set up on the base side decide which branch below runs.
    /// </summary>
    public abstract class PrimitivesOverlayMenuBase : AggregatedEnumMenuBase
    {
        #region Fields

        /// <summary>
        /// Used only in Show, both as the control the menu is anchored to and to map image
        /// coordinates to screen coordinates.
        /// </summary>
        private readonly OpenGLCanvas2D _glCanvas;
        /// <summary>
        /// Fixed for the menu's lifetime; selects the branch taken in the type switches below and
        /// is passed, usually together with _primitiveIndex, to nearly every modifier call.
        /// </summary>
        private readonly PrimitiveType _primitiveType;
        /// <summary>
        /// Target of every edit: primitives are read through FindPrimitiveByTypeIndex and the typed
        /// Get...Probes/Gauges lists, and changed either through its modifier properties or by
        /// setting properties on the returned objects.
        /// </summary>
        private readonly ReferenceTrackedData _referenceDataPx;

        /// <summary>
        /// One-shot permission to close: a handler sets it when its action should end the menu,
        /// OnClosing lets the next ItemClicked close through and clears it, and OnItemClicked
        /// ignores clicks while it is set.
        /// </summary>
        private bool _forceClosure;
        /// <summary>
        /// Stays -1 until SetPrimitiveIndex is called; Show already looks the primitive up by this
        /// index through UpdateCheckedStateOfGraphData, so it is set before Show.
        /// </summary>
        private int _primitiveIndex = -1;

        #endregion

        #region Constructor

        /// <summary>
        /// Only stores its arguments; the primitive type is also handed to the base constructor
        /// alongside true.
        /// </summary>
        protected PrimitivesOverlayMenuBase(PrimitiveType primitiveType, OpenGLCanvas2D glCanvas,
            ReferenceTrackedData referenceDataPx)
            : base(true, primitiveType)
        {
            _primitiveType = primitiveType;
            _glCanvas = glCanvas;
            _referenceDataPx = referenceDataPx;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Does nothing when the base class has no title description label; otherwise the text is
        /// always assigned, and the label is shown only when that text has non-whitespace content,
        /// so null, "" or "  " hide it.
        /// </summary>
        public void SetOptionalTitleDescriptionIfAble(string titleDescription)
        {
            if (TitleDescriptionLabel == null)
                return;

            TitleDescriptionLabel.Text = titleDescription;
            TitleDescriptionLabel.Visible = !string.IsNullOrWhiteSpace(titleDescription);
        }

        /// <summary>
        /// Selects which primitive of _primitiveType every later lookup and modifier call in this
        /// menu acts on.
        /// </summary>
        protected void SetPrimitiveIndex(int primitiveIndex)
        {
            _primitiveIndex = primitiveIndex;
        }

        /// <summary>
        /// Refreshes check marks before showing so the menu opens with the primitive's current
        /// graph data state rather than whatever was checked last time.
        /// </summary>
        protected void Show(PointF imageLocation)
        {
            UpdateCheckedStateOfGraphData();

            // The float image coordinates are cast to int, which truncates toward zero, so an
            // image point of (10.9, 4.2) is converted as (10, 4) before the canvas maps it to
            // screen coordinates.
            base.Show(_glCanvas, _glCanvas.ConvertImageToScreenPoint((int) imageLocation.X, (int) imageLocation.Y));
        }

        /// <summary>
        /// Keeps the menu open after an item click so several settings can be changed in one go;
        /// closes for other reasons such as clicking elsewhere are never cancelled here.
        /// </summary>
        protected override void OnClosing(ToolStripDropDownClosingEventArgs e)
        {
            if (e.CloseReason == ToolStripDropDownCloseReason.ItemClicked && !_forceClosure)
            {
                e.Cancel = true;
            }

            // Cleared on every closing request, cancelled or not, so a forced close applies to
            // just one request and the next opening starts with the flag off.
            _forceClosure = false;

            base.OnClosing(e);
        }

        /// <summary>
        /// Dispatches on the control type of the clicked item; items of any other type fall through
        /// the switch and only get the focus and base handling.
        /// </summary>
        protected override void OnItemClicked(ToolStripItemClickedEventArgs e)
        {
            // After a handler has forced closure, further clicks are dropped without reaching the
            // base class until OnClosing clears the flag.
            if (_forceClosure) 
                return;

            switch (e.ClickedItem)
            {
                case ToolStripTextBox textBox:
                {
                    OnTextBoxClicked(textBox);
                    break;
                }
                case ToolStripMenuItem menuItem:
                {
                    OnMenuItemClicked(menuItem);
                    break;
                }
                case ToolStripComboBox comboBox:
                {
                    OnComboBoxClicked(comboBox);
                    break;
                }
            }

            // The base call comes after the handler, so any _forceClosure set by the handler is
            // already in place when a resulting ItemClicked close request reaches OnClosing.
            RestoreFocus();
            base.OnItemClicked(e);
        }

        /// <summary>
        /// Renames the primitive to the text box contents unless the text contains a character from
        /// ValueExpression.AllReservedCharacters; an empty text passes the check, because All is
        /// true for an empty sequence.
        /// </summary>
        private void OnTextBoxClicked(ToolStripTextBox textBox)
        {
            var text = textBox.Text;
            if (text.All(ch => !ValueExpression.AllReservedCharacters.Contains(ch)))
            {
                _referenceDataPx.RenamePrimitive(_primitiveType, _primitiveIndex, textBox.Text);
            }
            else
            {
                // The error message is formatted with the rejected text and the reserved
                // characters as a UI string, and the name is left unchanged.
                var message = string.Format(UiControlsStrings.genericNameChangedErrorStr, textBox.Text,
                    ValueExpression.AllReservedCharactersAsUiString);
                MessageBox.Show(message,
                    UiControlsStrings.errorStr,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Dispatches on the type of the item's Tag: graph data value types, selector types, graph
        /// data actions and general actions each have their own branch, and any other tag type
        /// throws NotSupportedException.
        /// </summary>
        private void OnMenuItemClicked(ToolStripMenuItem menuItem)
        {
            switch (menuItem.Tag)
            {
                // Items tagged with a submenu type are matched only so that clicking them does
                // nothing instead of reaching the throwing default.
                case ContextMenuGraphDataSubmenuType _:
                {
                    break;
                }
                // Value types are toggled for this one primitive, then all graph data check marks
                // are re-read from the model instead of flipping this item alone, since the toggle
                // may change other entries too.
                case GraphDataValueType valueType:
                {
                    _referenceDataPx.DataTypeModifier.ToggleGraphDataValueType(_primitiveType, _primitiveIndex,
                        valueType);
                    UpdateCheckedStateOfGraphData();
                    break;
                }
                // Selector types are toggled for the whole primitive type, without an index, and
                // the check marks are refreshed the same way.
                case GraphDataSelectorType selectorType:
                {
                    _referenceDataPx.DataTypeModifier.ToggleGraphDataSelectorType(_primitiveType, selectorType);
                    UpdateCheckedStateOfGraphData();
                    break;
                }
                case ContextMenuGraphDataActionType graphDataActionType:
                {
                    switch (graphDataActionType)
                    {
                        // Clears the selection by setting an empty value type array for this
                        // primitive, then refreshes the checks; the menu stays open.
                        case ContextMenuGraphDataActionType.UncheckAll:
                        {
                            _referenceDataPx.DataTypeModifier.SetGraphDataTypes(_primitiveType, _primitiveIndex,
                                Array.Empty<GraphDataValueType>());
                            UpdateCheckedStateOfGraphData();
                            break;
                        }
                        case ContextMenuGraphDataActionType.SetForAllProbesOfType:
                        {
                            // Copies the current primitive's selected value types into an array
                            // first, then applies that set to every primitive of the same type and
                            // closes the menu.
                            var graphDataValueTypes = _referenceDataPx
                                .FindPrimitiveByTypeIndex(_primitiveType, _primitiveIndex).SelectedValueTypes
                                .ToArray();

                            _referenceDataPx.DataTypeModifier.SetGraphDataTypesForAll(_primitiveType,
                                graphDataValueTypes);
                            _forceClosure = true;
                            break;
                        }
                        // Stores this primitive's graph data types as the default for its type
                        // through the modifier, then closes the menu.
                        case ContextMenuGraphDataActionType.SetAsDefault:
                        {
                            _referenceDataPx.DataTypeModifier.SetGraphDataTypesAsDefault(_primitiveType,
                                _primitiveIndex);
                            _forceClosure = true;
                            break;
                        }
                        // Any action value not handled above throws InvalidOperationException
                        // naming the enum type.
                        default:
                        {
                            throw new InvalidOperationException("PrimitivesOverlayContextMenu - " +
                                                                nameof(ContextMenuGraphDataActionType));
                        }
                    }

                    break;
                }
                // General actions: most toggle a model flag and then flip the item's own check
                // mark locally without re-reading the model, so the mark stays right only if it
                // matched the model when the menu was built.
                case ContextMenuActionType actionType:
                {
                    switch (actionType)
                    {
                        case ContextMenuActionType.CrossSectionAreaCalculator:
                        {
                            // The calculator dialog is disposed by the using block whatever the
                            // result; the area is written and the menu closed only when the dialog
                            // returns OK, so cancelling leaves both the area and the open menu as
                            // they were.
                            using (var crossSectionCalculator = new CrossSectionAreaCalculator())
                            {
                                if (crossSectionCalculator.ShowDialog() == DialogResult.OK)
                                {
                                    _referenceDataPx.LineProbeModifier.SetCrossSectionAreaOfSpecimen(_primitiveType,
                                        _primitiveIndex,
                                        crossSectionCalculator.CrossSectionArea);
                                    _forceClosure = true;
                                }
                            }

                            break;
                        }
                        // Fixed start point and fixed end point are toggled independently of each
                        // other; each keeps the menu open.
                        case ContextMenuActionType.StartPointFixed:
                        {
                            _referenceDataPx.LineProbeModifier.ToggleStartPointFixed(_primitiveType, _primitiveIndex);
                            menuItem.Checked = !menuItem.Checked;
                            break;
                        }
                        case ContextMenuActionType.EndPointFixed:
                        {
                            _referenceDataPx.LineProbeModifier.ToggleEndPointFixed(_primitiveType, _primitiveIndex);
                            menuItem.Checked = !menuItem.Checked;
                            break;
                        }
                        // For polyline probes, turning on the length and rotation lock also clears
                        // the FreeEdit mark, and it is cleared on every click, whether the lock
                        // goes on or off.
                        case ContextMenuActionType.LengthAndRotationLocked:
                        {
                            _referenceDataPx.LineProbeModifier.ToggleLengthAndRotationLocked(_primitiveType,
                                _primitiveIndex);
                            menuItem.Checked = !menuItem.Checked;

                            if (_primitiveType == PrimitiveType.PolylineProbe)
                            {
                                GetMenuItemOrNull(ContextMenuActionType.FreeEdit).Checked = false;
                            }

                            break;
                        }
                        // The angle lock is flipped directly on the probe object taken from the
                        // typed list by index; only angle and shear probes are supported, any
                        // other type throws before the mark changes.
                        case ContextMenuActionType.AngleLocked:
                        {
                            switch (_primitiveType)
                            {
                                case PrimitiveType.AngleProbe:
                                {
                                    var angleProbe = _referenceDataPx.GetAngleProbes()[_primitiveIndex];
                                    angleProbe.IsAngleLocked = !angleProbe.IsAngleLocked;
                                    break;
                                }
                                case PrimitiveType.ShearProbe:
                                {
                                    var shearProbe = _referenceDataPx.GetShearProbes()[_primitiveIndex];
                                    shearProbe.IsAngleLocked = !shearProbe.IsAngleLocked;
                                    break;
                                }
                                default:
                                    throw new NotSupportedException(nameof(_primitiveType));
                            }

                            menuItem.Checked = !menuItem.Checked;
                            break;
                        }
                        // The X and Y alignments act like radio items: the chosen one is set
                        // checked, not toggled, and the other is unchecked, so clicking X twice
                        // leaves X checked and aligns again.
                        case ContextMenuActionType.AlignWithX:
                        {
                            // The axis is given as a unit direction vector, (1, 0) for X here and
                            // (0, 1) for Y below.
                            _referenceDataPx.LineProbeModifier.AlignWithAxis(_primitiveType, _primitiveIndex,
                                new DoublePoint(1, 0));
                            GetMenuItemOrNull(ContextMenuActionType.AlignWithY).Checked = false;
                            menuItem.Checked = true;
                            break;
                        }
                        case ContextMenuActionType.AlignWithY:
                        {
                            _referenceDataPx.LineProbeModifier.AlignWithAxis(_primitiveType, _primitiveIndex,
                                new DoublePoint(0, 1));
                            GetMenuItemOrNull(ContextMenuActionType.AlignWithX).Checked = false;
                            menuItem.Checked = true;
                            break;
                        }
                        // Strain gauges only; the gauge is rotated through its modifier by passing
                        // its own current Rotation value, and the item is set checked rather than
                        // toggled.
                        case ContextMenuActionType.AlignWithXy:
                        {
                            if (_primitiveType != PrimitiveType.StrainGauge)
                            {
                                throw new NotSupportedException(nameof(_primitiveType));
                            }

                            var strainGauge = _referenceDataPx.GetStrainGauges()[_primitiveIndex];
                            _referenceDataPx.StrainGaugeModifier.Rotate(_primitiveIndex, strainGauge.Rotation);
                            menuItem.Checked = true;
                            break;
                        }
                        // Chain probes only; any other primitive type throws NotSupportedException
                        // before the model changes.
                        case ContextMenuActionType.ExtendedGaugeMeasured:
                        {
                            if (_primitiveType != PrimitiveType.ChainProbe)
                            {
                                throw new NotSupportedException(nameof(_primitiveType));
                            }

                            _referenceDataPx.ChainProbeModifier.ToggleExtendedGaugeMeasured(_primitiveIndex);
                            menuItem.Checked = !menuItem.Checked;
                            break;
                        }
                        // Strain gauges only; the aspect ratio flag is flipped directly on the
                        // gauge object and the menu stays open.
                        case ContextMenuActionType.KeepAspectRatio:
                        {
                            if (_primitiveType != PrimitiveType.StrainGauge)
                                throw new NotSupportedException(nameof(_primitiveType));

                            var strainGauge = _referenceDataPx.GetStrainGauges()[_primitiveIndex];
                            strainGauge.KeepAspectRatio = !strainGauge.KeepAspectRatio;
                            menuItem.Checked = !menuItem.Checked;
                            break;
                        }
                        // Neck gauges only; unlike most toggles this one also closes the menu
                        // after flipping the check mark.
                        case ContextMenuActionType.WidthEqualized:
                        {
                            if (_primitiveType != PrimitiveType.NeckGauge)
                            {
                                throw new NotSupportedException(nameof(_primitiveType));
                            }

                            _referenceDataPx.NeckGaugeModifier.ToggleWidthEqualized(_primitiveIndex);
                            menuItem.Checked = !menuItem.Checked;
                            _forceClosure = true;
                            break;
                        }
                        // Point groups only; toggles whether the group's points are independent,
                        // keeping the menu open.
                        case ContextMenuActionType.PointsIndependent:
                        {
                            if (_primitiveType != PrimitiveType.PointGroup)
                            {
                                throw new NotSupportedException(nameof(_primitiveType));
                            }

                            _referenceDataPx.PointGroupModifier.TogglePointsIndependent(_primitiveIndex);
                            menuItem.Checked = !menuItem.Checked;
                            break;
                        }
                        // One action serves two primitive types: polyline probes toggle
                        // independent segments, neck gauges toggle independent width lines, and
                        // any other type throws before the mark changes.
                        case ContextMenuActionType.SectionsIndependent:
                        {
                            switch (_primitiveType)
                            {
                                case PrimitiveType.PolylineProbe:
                                {
                                    _referenceDataPx.PolylineProbeModifier.ToggleSegmentsIndependent(
                                        _primitiveIndex);
                                    break;
                                }
                                case PrimitiveType.NeckGauge:
                                {
                                    _referenceDataPx.NeckGaugeModifier.ToggleWidthLinesIndependent(
                                        _primitiveIndex);
                                    break;
                                }
                                default:
                                    throw new NotSupportedException(nameof(_primitiveType));
                            }

                            menuItem.Checked = !menuItem.Checked;
                            break;
                        }
                        // Toggled for the whole primitive type with no index, like the other
                        // polygonal area display switches below except VectorsHidden, and the menu
                        // closes.
                        case ContextMenuActionType.SectorsIndependent:
                        {
                            _referenceDataPx.PolygonalAreaModifier.ToggleSectorsIndependent(_primitiveType);
                            menuItem.Checked = !menuItem.Checked;
                            _forceClosure = true;
                            break;
                        }
                        case ContextMenuActionType.AnchorPointsEnabled:
                        {
                            if (_primitiveType != PrimitiveType.NeckGauge)
                            {
                                throw new NotSupportedException(nameof(_primitiveType));
                            }

                            _referenceDataPx.NeckGaugeModifier.ToggleAnchorPoints(_primitiveIndex);
                            menuItem.Checked = !menuItem.Checked;
                            break;
                        }
                        // Color map and grid point hiding are switched per primitive type, not per
                        // primitive.
                        case ContextMenuActionType.ColorMapHidden:
                        {
                            _referenceDataPx.PolygonalAreaModifier.ToggleHideColorMap(_primitiveType);
                            menuItem.Checked = !menuItem.Checked;
                            break;
                        }
                        case ContextMenuActionType.GridPointsHidden:
                        {
                            _referenceDataPx.PolygonalAreaModifier.ToggleHideGridPoints(_primitiveType);
                            menuItem.Checked = !menuItem.Checked;
                            break;
                        }
                        // Vector hiding, by contrast, is passed both type and index.
                        case ContextMenuActionType.VectorsHidden:
                        {
                            _referenceDataPx.PolygonalAreaModifier.ToggleHideVectors(_primitiveType, _primitiveIndex);
                            menuItem.Checked = !menuItem.Checked;
                            break;
                        }
                        case ContextMenuActionType.FillHoles:
                        {
                            // The found primitive is cast to ReferencePolygonalArea, so this
                            // action is only usable on primitives of that class; an
                            // InvalidCastException results otherwise. The flag is flipped on the
                            // object itself.
                            var polygonalArea = (ReferencePolygonalArea) _referenceDataPx.FindPrimitiveByTypeIndex(
                                _primitiveType, _primitiveIndex);
                            polygonalArea.FillHoles = !polygonalArea.FillHoles;
                            menuItem.Checked = !menuItem.Checked;
                            break;
                        }
                        // Polyline probes only; free edit is toggled and the menu closed, so the
                        // item's check mark is not flipped here.
                        case ContextMenuActionType.FreeEdit:
                        {
                            if (_primitiveType != PrimitiveType.PolylineProbe)
                            {
                                throw new NotSupportedException(nameof(_primitiveType));
                            }

                            _referenceDataPx.PolylineProbeModifier.ToggleFreeEdit(_primitiveIndex);
                            _forceClosure = true;
                            break;
                        }
                        // Switched per primitive type through the polygonal area modifier while
                        // the menu stays open.
                        case ContextMenuActionType.PreviewMesh:
                        {
                            _referenceDataPx.PolygonalAreaModifier.ToggleEditMesh(_primitiveType);
                            menuItem.Checked = !menuItem.Checked;
                            break;
                        }
                        // Each conversion hands type and index to the conversion modifier and
                        // closes the menu, since the primitive the menu was opened for may no
                        // longer be the same afterwards.
                        case ContextMenuActionType.ConvertToRigid:
                        {
                            _referenceDataPx.ConversionModifier.ConvertToRigidProbe(_primitiveType, _primitiveIndex);
                            _forceClosure = true;
                            break;
                        }
                        case ContextMenuActionType.ConvertToPoint:
                        {
                            _referenceDataPx.ConversionModifier.ConvertToPointProbe(_primitiveType, _primitiveIndex);
                            _forceClosure = true;
                            break;
                        }
                        case ContextMenuActionType.ConvertToPoints:
                        {
                            _referenceDataPx.ConversionModifier.ConvertToPointProbes(_primitiveType, _primitiveIndex);
                            _forceClosure = true;
                            break;
                        }
                        case ContextMenuActionType.ConvertToLine:
                        {
                            _referenceDataPx.ConversionModifier.ConvertToLineProbe(_primitiveType, _primitiveIndex);
                            _forceClosure = true;
                            break;
                        }
                        case ContextMenuActionType.ConvertToChain:
                        {
                            _referenceDataPx.ConversionModifier.ConvertToChainProbe(_primitiveType, _primitiveIndex);
                            _forceClosure = true;
                            break;
                        }
                        case ContextMenuActionType.ConvertToPolyline:
                        {
                            _referenceDataPx.ConversionModifier.ConvertToPolylineProbe(_primitiveType,
                                _primitiveIndex);
                            _forceClosure = true;
                            break;
                        }
                        case ContextMenuActionType.ConvertToNeckGauge:
                        {
                            _referenceDataPx.ConversionModifier.ConvertToNeckGauge(_primitiveType, _primitiveIndex);
                            _forceClosure = true;
                            break;
                        }
                        // Neck gauges only; the gauge is rotated through its modifier with no
                        // check mark change and the menu stays open, so it can be clicked
                        // repeatedly.
                        case ContextMenuActionType.Rotate:
                        {
                            if (_primitiveType != PrimitiveType.NeckGauge)
                            {
                                throw new NotSupportedException(nameof(_primitiveType));
                            }

                            _referenceDataPx.NeckGaugeModifier.Rotate(_primitiveIndex);
                            break;
                        }
                        // Hiding closes the menu right away.
                        case ContextMenuActionType.Hide:
                        {
                            _referenceDataPx.HidePrimitive(_primitiveType, _primitiveIndex);
                            _forceClosure = true;
                            break;
                        }
                        case ContextMenuActionType.Delete:
                        {
                            // Deletion first asks the polygonal area modifier to remove just a
                            // polygon component; only when it reports false is the whole primitive
                            // removed. Either way the menu closes.
                            var handled = _referenceDataPx.PolygonalAreaModifier.RemovePolygonComponentIfAble(
                                _primitiveType, _primitiveIndex);

                            if (!handled)
                                _referenceDataPx.RemovePrimitive(_primitiveType, _primitiveIndex);

                            _forceClosure = true;
                            break;
                        }
                        // Global and local scales pass default for the range argument; only the
                        // ScaleMinimum and ScaleMaximum combo boxes supply a range, together with
                        // DataRangeType.Custom.
                        case ContextMenuActionType.ShowGlobalRange:
                        {
                            _referenceDataPx.ResultingGridModifier.ChangeColorScale(_primitiveType,
                                DataRangeType.Global,
                                default);
                            _forceClosure = true;
                            break;
                        }
                        case ContextMenuActionType.ShowLocalRange:
                        {
                            _referenceDataPx.ResultingGridModifier.ChangeColorScale(_primitiveType,
                                DataRangeType.Local,
                                default);
                            _forceClosure = true;
                            break;
                        }
                        case ContextMenuActionType.PreventShortening:
                        {
                            // The found primitive is cast to ICrackInfo and its flag flipped
                            // directly, so this works for any primitive type implementing that
                            // interface.
                            var crackInfo =
                                (ICrackInfo) _referenceDataPx.FindPrimitiveByTypeIndex(_primitiveType, _primitiveIndex);
                            crackInfo.PreventShortening = !crackInfo.PreventShortening;
                            menuItem.Checked = !menuItem.Checked;
                            break;
                        }
                        // Needs the primitive to be a ReferenceCrackProbe; the grow direction flag
                        // is flipped directly on it.
                        case ContextMenuActionType.StrictGrowDirection:
                        {
                            var crackProbe =
                                (ReferenceCrackProbe) _referenceDataPx.FindPrimitiveByTypeIndex(_primitiveType,
                                    _primitiveIndex);
                            crackProbe.StrictGrowDirection = !crackProbe.StrictGrowDirection;
                            menuItem.Checked = !menuItem.Checked;
                            break;
                        }
                        // The neck gauge's current JawsEnabled is read and its negation passed to
                        // DetectJaws, so each click asks for the opposite state; the local check
                        // mark is flipped alongside.
                        case ContextMenuActionType.DetectJaws:
                        {
                            var referenceNeckGauge =
                                (ReferenceNeckGauge) _referenceDataPx.FindPrimitiveByTypeIndex(_primitiveType,
                                    _primitiveIndex);
                            _referenceDataPx.NeckGaugeModifier.DetectJaws(_primitiveIndex,
                                !referenceNeckGauge.JawsEnabled);
                            menuItem.Checked = !menuItem.Checked;
                            break;
                        }
                        // Any other action value throws InvalidOperationException naming
                        // ContextMenuActionType.
                        default:
                        {
                            throw new InvalidOperationException("PrimitivesOverlayContextMenu - " +
                                                                nameof(ContextMenuActionType));
                        }
                    }

                    break;
                }
                default:
                {
                    throw new NotSupportedException("Unknown menu tag type.");
                }
            }
        }

        /// <summary>
        /// Reads the combo box value once up front, then dispatches on its ContextMenuValueType
        /// tag; any other tag type throws NotSupportedException. Combo box edits never close the
        /// menu except DisplayedValue and CrackDetectionMethod.
        /// </summary>
        private void OnComboBoxClicked(ToolStripComboBox comboBox)
        {
            // The value is nullable; most cases do nothing when it is null, while EnforcedWidth,
            // AveragingThreshold and the three material constants pass it on as is, null included.
            var value = GetComboBoxValue(comboBox);
            switch (comboBox.Tag)
            {
                case ContextMenuValueType valueType:
                {
                    switch (valueType)
                    {
                        // Length goes to a different modifier per type: the chain probe's total
                        // length, the neck gauge's line length, or the line probe length for all
                        // other types.
                        case ContextMenuValueType.Length:
                        {
                            if (value == null)
                                break;

                            switch (_primitiveType)
                            {
                                case PrimitiveType.ChainProbe:
                                {
                                    _referenceDataPx.ChainProbeModifier.SetTotalLength(_primitiveIndex, value.Value);
                                    break;
                                }
                                case PrimitiveType.NeckGauge:
                                {
                                    _referenceDataPx.NeckGaugeModifier.SetLineLength(_primitiveIndex, value.Value);
                                    break;
                                }
                                default:
                                {
                                    _referenceDataPx.LineProbeModifier.SetLength(_primitiveType, _primitiveIndex,
                                        value.Value);
                                    break;
                                }
                            }

                            break;
                        }
                        // The null check sits inside each branch, so an unsupported primitive type
                        // throws even when no value was entered.
                        case ContextMenuValueType.OriginalGaugeLength:
                        {
                            switch (_primitiveType)
                            {
                                case PrimitiveType.ChainProbe:
                                {
                                    // Chain probes set their original gauge length, polyline
                                    // probes go through SetGaugeLength with the type passed as
                                    // well.
                                    if (value == null)
                                        break;

                                    _referenceDataPx.ChainProbeModifier.SetOriginalGaugeLength(_primitiveIndex,
                                        value.Value);
                                    break;
                                }
                                case PrimitiveType.PolylineProbe:
                                {
                                    if (value == null)
                                        break;

                                    _referenceDataPx.PolylineProbeModifier.SetGaugeLength(_primitiveType,
                                        _primitiveIndex, value.Value);
                                    break;
                                }
                                default:
                                    throw new NotSupportedException(nameof(_primitiveType));
                            }

                            break;
                        }
                        // The value is cast to int, which truncates toward zero: an entry of 3.7
                        // becomes 3 dividers, and -2.5 becomes -2.
                        case ContextMenuValueType.Dividers:
                        {
                            if (value == null)
                                break;

                            _referenceDataPx.LineProbeModifier.SetNumberOfDividers(_primitiveType, _primitiveIndex,
                                (int) value.Value);
                            break;
                        }
                        case ContextMenuValueType.Segments:
                        {
                            if (value == null)
                                break;

                            // Same truncating int cast as for dividers.
                            _referenceDataPx.LineProbeModifier.SetNumberOfSegments(_primitiveType, _primitiveIndex,
                                (int) value.Value);
                            break;
                        }
                        // Strain gauges take their width through their own modifier; every other
                        // type goes through SetProbeWidth with type and index.
                        case ContextMenuValueType.Width:
                        {
                            if (value == null)
                                break;

                            if (_primitiveType == PrimitiveType.StrainGauge)
                            {
                                _referenceDataPx.StrainGaugeModifier.SetWidth(_primitiveIndex, value.Value);
                            }
                            else
                            {
                                _referenceDataPx.SetProbeWidth(_primitiveType, _primitiveIndex, value.Value);
                            }

                            break;
                        }
                        // The type check comes before the null check, so a non strain gauge throws
                        // even with an empty value.
                        case ContextMenuValueType.Height:
                        {
                            if (_primitiveType != PrimitiveType.StrainGauge)
                            {
                                throw new NotSupportedException(nameof(_primitiveType));
                            }

                            if (value == null)
                                break;

                            _referenceDataPx.StrainGaugeModifier.SetHeight(_primitiveIndex, value.Value);
                            break;
                        }
                        // Angle probes and shear probes each use their own modifier; other types
                        // throw.
                        case ContextMenuValueType.Angle:
                        {
                            if (value == null)
                                break;

                            switch (_primitiveType)
                            {
                                case PrimitiveType.AngleProbe:
                                {
                                    _referenceDataPx.AngleProbeModifier.SetAngle(_primitiveIndex, value.Value);
                                    break;
                                }
                                case PrimitiveType.ShearProbe:
                                {
                                    _referenceDataPx.ShearProbeModifier.SetAngle(_primitiveIndex, value.Value);
                                    break;
                                }
                                default:
                                    throw new NotSupportedException(nameof(_primitiveType));
                            }

                            break;
                        }
                        // Neck gauges only; the value is truncated to an int count and passed to
                        // Cut.
                        case ContextMenuValueType.CrossSections:
                        {
                            if (_primitiveType != PrimitiveType.NeckGauge)
                            {
                                throw new NotSupportedException(nameof(_primitiveType));
                            }

                            if (value == null)
                                break;

                            _referenceDataPx.NeckGaugeModifier.Cut(_primitiveIndex, (int) value.Value);
                            break;
                        }
                        // Neck gauges only, and the value is forwarded even when null, unlike
                        // Length or Width.
                        case ContextMenuValueType.EnforcedWidth:
                        {
                            if (_primitiveType != PrimitiveType.NeckGauge)
                            {
                                throw new NotSupportedException(nameof(_primitiveType));
                            }

                            _referenceDataPx.NeckGaugeModifier.SetEnforcedWidth(_primitiveIndex, value);
                            break;
                        }
                        // Stiffness is clamped at zero and written directly on the force gauge: an
                        // entry of -5 stores 0, 12.5 stores 12.5.
                        case ContextMenuValueType.Stiffness:
                        {
                            if (_primitiveType != PrimitiveType.ForceGauge)
                            {
                                throw new NotSupportedException(nameof(_primitiveType));
                            }

                            if (value == null)
                                break;

                            _referenceDataPx.GetForceGauges()[_primitiveIndex].Stiffness = Math.Max(value.Value, 0);
                            break;
                        }
                        // Chain probes only; the nullable value is forwarded unchanged.
                        case ContextMenuValueType.AveragingThreshold:
                        {
                            if (_primitiveType != PrimitiveType.ChainProbe)
                            {
                                throw new NotSupportedException(nameof(_primitiveType));
                            }

                            _referenceDataPx.ChainProbeModifier.SetAveragingThreshold(_primitiveIndex, value);
                            break;
                        }
                        // Same model setter as the cross section calculator dialog, but with the
                        // typed value instead of a computed one.
                        case ContextMenuValueType.CrossSectionArea:
                        {
                            if (value == null)
                                break;

                            _referenceDataPx.LineProbeModifier.SetCrossSectionAreaOfSpecimen(_primitiveType,
                                _primitiveIndex, value.Value);
                            break;
                        }
                        // Grid spacing is truncated to an int, e.g. 7.9 becomes 7.
                        case ContextMenuValueType.GridSpacing:
                        {
                            if (value == null)
                                break;

                            _referenceDataPx.PolygonalAreaModifier.SetGridSpacing(_primitiveType, _primitiveIndex,
                                (int) value.Value);
                            break;
                        }
                        // Material constants are set on the shared constant provider, not on this
                        // primitive, so they apply regardless of _primitiveIndex; null is assigned
                        // as well.
                        case ContextMenuValueType.YoungsModulus:
                        {
                            _referenceDataPx.ConstantProvider.YoungsModulusMPa = value;
                            break;
                        }
                        case ContextMenuValueType.PoissonRatio:
                        {
                            _referenceDataPx.ConstantProvider.PoissonRatio = value;
                            break;
                        }
                        case ContextMenuValueType.InitialThickness:
                        {
                            _referenceDataPx.ConstantProvider.InitialThicknessMm = value;
                            break;
                        }
                        case ContextMenuValueType.DisplayedValue:
                        {
                            // The selected position indexes DisplayedValueItems, so the combo box
                            // entries must follow that list's order; the menu closes after the
                            // change.
                            var index = comboBox.SelectedIndex;
                            _referenceDataPx.ResultingGridModifier.ChangeDisplayedDataType(_primitiveType,
                                DisplayedValueItems[index]);
                            _forceClosure = true;
                            break;
                        }
                        case ContextMenuValueType.DisplayedVector:
                        {
                            var index = comboBox.SelectedIndex;
                            // Enum.GetValues returns members sorted by underlying value, so combo
                            // box position N maps to the Nth ContextMenuVectorType, which is then
                            // cast to GraphDataValueType by its numeric value; both orders must
                            // line up.
                            var vectorTypes = (ContextMenuVectorType[]) Enum.GetValues(typeof(ContextMenuVectorType));
                            _referenceDataPx.DataTypeModifier.SetShownVectorType(_primitiveType, _primitiveIndex,
                                (GraphDataValueType) vectorTypes[index]);
                            break;
                        }
                        case ContextMenuValueType.CrackDetectionMethod:
                        {
                            if (_primitiveType != PrimitiveType.CrackProbe)
                            {
                                throw new NotSupportedException(nameof(_primitiveType));
                            }

                            var index = comboBox.SelectedIndex;
                            // Same position-to-enum mapping as above: the selected index picks the
                            // CrackDetectionMethod in underlying value order; the value is set on
                            // the crack probe directly and the menu closes.
                            var crackDetectionMethods =
                                (CrackDetectionMethod[]) Enum.GetValues(typeof(CrackDetectionMethod));
                            _referenceDataPx.GetCrackProbes()[_primitiveIndex].DetectionMethod =
                                crackDetectionMethods[index];
                            _forceClosure = true;
                            break;
                        }
                        case ContextMenuValueType.TensorType:
                        {
                            // The selected index picks an EnhancedTensorType in underlying value
                            // order; strain gauges take it as a direct property, the three
                            // area-like types below through the polygonal area modifier.
                            var tensorTypes = (EnhancedTensorType[]) Enum.GetValues(typeof(EnhancedTensorType));

                            switch (_primitiveType)
                            {
                                case PrimitiveType.StrainGauge:
                                {
                                    _referenceDataPx.GetStrainGauges()[_primitiveIndex].TensorType =
                                        tensorTypes[comboBox.SelectedIndex];
                                    break;
                                }
                                case PrimitiveType.GridArea:
                                case PrimitiveType.BezierCurve2d:
                                case PrimitiveType.PlanarCoordinateSystem:
                                {
                                    _referenceDataPx.PolygonalAreaModifier.SetTensorType(_primitiveType,
                                        _primitiveIndex, tensorTypes[comboBox.SelectedIndex]);
                                    break;
                                }
                                default:
                                {
                                    throw new NotSupportedException(nameof(_primitiveType));
                                }
                            }

                            break;
                        }
                        case ContextMenuValueType.ScaleMinimum:
                        {
                            // Reads the maximum box as well, and nothing happens unless both boxes
                            // hold a value. The minimum is capped at the maximum: with maximum 10,
                            // entering 12 sets the custom range 10 to 10, entering 3 sets 3 to 10.
                            var maximum = GetComboBoxValue(GetComboBoxOrNull(ContextMenuValueType.ScaleMaximum));
                            if (value != null && maximum != null)
                            {
                                var range = new RangeF((float) Math.Min(value.Value, maximum.Value),
                                    (float) maximum.Value);
                                _referenceDataPx.ResultingGridModifier.ChangeColorScale(_primitiveType,
                                    DataRangeType.Custom, range);
                            }

                            break;
                        }
                        case ContextMenuValueType.ScaleMaximum:
                        {
                            var minimum = GetComboBoxValue(GetComboBoxOrNull(ContextMenuValueType.ScaleMinimum));
                            if (minimum != null && value != null)
                            {
                                // Mirror of the minimum case: the maximum is raised to at least
                                // the minimum, so with minimum 5, entering 3 gives 5 to 5 and
                                // entering 8 gives 5 to 8. Both ends are narrowed from double to
                                // float.
                                var range = new RangeF((float) minimum.Value, (float) Math.Max(minimum.Value, value.Value));
                                _referenceDataPx.ResultingGridModifier.ChangeColorScale(_primitiveType,
                                    DataRangeType.Custom, range);
                            }

                            break;
                        }
                        case ContextMenuValueType.AngleMeasurementDistance:
                        {
                            if (value == null)
                                break;

                            // The found primitive is cast to ICrackInfo, and the distance is kept
                            // at no less than 0.0001: an entry of 0 or -1 stores 0.0001.
                            var crackInfo = (ICrackInfo) _referenceDataPx.FindPrimitiveByTypeIndex(_primitiveType,
                                _primitiveIndex);
                            crackInfo.AngleMeasurementDistance = Math.Max(0.0001, value.Value);
                            break;
                        }
                        // Crack probes only; like the angle distance, the threshold has a floor of
                        // 0.0001.
                        case ContextMenuValueType.CrackStrainThreshold:
                        {
                            if (_primitiveType != PrimitiveType.CrackProbe)
                            {
                                throw new NotSupportedException(nameof(_primitiveType));
                            }

                            if (value == null)
                                break;

                            _referenceDataPx.GetCrackProbes()[_primitiveIndex].CrackStrainThreshold =
                                Math.Max(0.0001, value.Value);
                            break;
                        }
                        // Torsion probes only; the diameter is written directly without clamping,
                        // so zero or negative entries are stored as given.
                        case ContextMenuValueType.Diameter:
                        {
                            if (_primitiveType != PrimitiveType.TorsionProbe)
                            {
                                throw new NotSupportedException(nameof(_primitiveType));
                            }

                            if (value == null)
                                break;

                            _referenceDataPx.GetTorsionProbes()[_primitiveIndex].DiameterMm = value.Value;
                            break;
                        }
                        // Any other value type throws InvalidOperationException naming
                        // ContextMenuValueType.
                        default:
                        {
                            throw new InvalidOperationException("PrimitivesOverlayContextMenu - " +
                                                                nameof(ContextMenuValueType));
                        }
                    }

                    break;
                }
                default:
                {
                    throw new NotSupportedException("Unknown combo box tag type.");
                }
            }
        }

        /// <summary>
        /// Brings the menu's state in line with the primitive: graph data items are checked from
        /// its selected value types, then one extra step depends on the interfaces it implements.
        /// Called by Show before opening and after each graph data change.
        /// </summary>
        private void UpdateCheckedStateOfGraphData()
        {
            var primitive = _referenceDataPx.FindPrimitiveByTypeIndex(_primitiveType, _primitiveIndex);
            // The name and call suggest items not in the set are unchecked, so the marks mirror
            // the model as a whole rather than adding to what is already checked.
            ExclusiveSetGraphDataItemsChecked(primitive.SelectedValueTypes);

            // A pattern switch takes only the first match, so a primitive implementing both
            // interfaces gets its selector types checked and skips the width handling.
            switch (primitive)
            {
                case IGraphDataSelectorTypes selectorTypes:
                {
                    ExclusiveSetMenuItemsChecked(selectorTypes.GraphDataSelectorTypes, true);
                    break;
                }
                case ISingleWidthLine _:
                {
                    // The width combo box is disabled when width is not tracked and the box
                    // exists; nothing here enables it again when width becomes tracked.
                    if (!primitive.IsWidthTracked)
                    {
                        var widthItems = GetComboBoxOrNull(ContextMenuValueType.Width);
                        if (widthItems != null)
                            widthItems.Enabled = false;
                    }

                    break;
                }
            }
        }

        #endregion
    }
}
