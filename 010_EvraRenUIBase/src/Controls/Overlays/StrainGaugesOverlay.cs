/*
 * Links strain gauge reference primitives to an OpenGL quad overlay, in both directions. A left
 * click while primitive entry is active builds a square gauge around the click and adds it to the
 * reference data. Marker drags, quad rotations and shift-clicks are sent to the reference data's
 * strain gauge modifier or removal call, and right-clicks open a context menu filled from the
 * gauge's current settings. UpdateRenderables rebuilds the quads by pairing reference gauges with
 * tracked renderable gauges by index. Template colours and sizes are pushed to each quad and to
 * its four corner markers.
 */
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.UI.Base.Controls.ContextMenus;
using EvraRen.Utilities;
using OpenGLCanvas2DLib;
using OpenGLCanvas2DProps.Overlays;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EvraRen.UI.Base.Controls.Overlays {
    public sealed class StrainGaugesOverlay : PrimitivesOverlayBase<QuadsOverlay> {
        #region Constants

        /// <summary>
        /// This is a screen-space length in screen pixels; GlCanvas_MouseDown converts it to image
        /// units and then to millimetres to get the initial w1 of a new gauge.
        /// </summary>
        private const int StrainGaugesInitialLength = 60;

        #endregion

        /// <summary>
        /// Routes canvas clicks and the quad overlay's marker, rotation and selection events to the
        /// handlers below, which write user edits into RefDataPx.
        /// </summary>
        public StrainGaugesOverlay(OpenGLCanvas2D glCanvas) : base(glCanvas, PrimitiveType.StrainGauge) {
            glCanvas.MouseDown += GlCanvas_MouseDown;
            Overlay.MarkerMoved += Overlay_MarkerMoved;
            Overlay.QuadRotated += Overlay_QuadRotated;
            Overlay.QuadSelected += Overlay_QuadSelected;
        }

        #region Abstract property definitions

        protected override ContextMenuValueType ContextMenuValueTypes2D => ContextMenuValueType.Width | ContextMenuValueType.Height;
        protected override ContextMenuValueType ContextMenuValueTypes3D => ContextMenuValueType.None;
        protected override ContextMenuActionType ContextMenuActionTypes2D => ContextMenuActionType.AlignWithXy |
                                                                       ContextMenuActionType.KeepAspectRatio |
                                                                       ContextMenuActionType.VectorsHidden |
                                                                       ContextMenuActionType.ConvertToPoints |
                                                                       ContextMenuActionType.Hide |
                                                                       ContextMenuActionType.Delete;
        protected override ContextMenuActionType ContextMenuActionTypes3D => ContextMenuActionType.None;

        #endregion

        #region Overlay creation

        protected override QuadsOverlay CreateOverlay(OpenGLCanvas2D glCanvas) {
            return new QuadsOverlay(glCanvas, false);
        }

        #endregion

        #region Template evaluation

        /// <summary>
        /// Nothing is coloured while manipulation is off or no template size is set. Otherwise the
        /// template is evaluated at the centre of each quad and at each corner marker's position.
        /// </summary>
        public override void RefreshTemplateEvalutions() {
            if (!ManipulationEnabled || TemplateSize.IsEmpty) {
                return;
            }

            foreach (var q in Overlay.Quads) {
                q.TemplateColor = EvaluateMarkerTemplate(q.GetCenter(), false);
                q.Marker0.TemplateColor = EvaluateMarkerTemplate(q.Marker0.Position, false);
                q.MarkerX.TemplateColor = EvaluateMarkerTemplate(q.MarkerX.Position, false);
                q.MarkerY.TemplateColor = EvaluateMarkerTemplate(q.MarkerY.Position, false);
                q.MarkerXy.TemplateColor = EvaluateMarkerTemplate(q.MarkerXy.Position, false);
            }
        }

        /// <summary>
        /// Strain gauges have no width template, so both width-template overrides are empty.
        /// </summary>
        public override void RefreshWidthTemplateEvalutions() { }

        /// <summary>
        /// Only quads that exist when this runs receive the size, and each quad's four corner
        /// markers receive it too.
        /// </summary>
        protected override void UpdateTemplateSize() {
            foreach (var q in Overlay.Quads) {
                q.TemplateSize = TemplateSize;
                q.Marker0.TemplateSize = TemplateSize;
                q.MarkerX.TemplateSize = TemplateSize;
                q.MarkerY.TemplateSize = TemplateSize;
                q.MarkerXy.TemplateSize = TemplateSize;
            }
        }

        protected override void UpdateWidthTemplateSize() { }

        #endregion

        protected override void ShowUpdatedContextMenu(int strainGaugeIndex, PointF imageLocation) {
            var strainGauges = RefDataPx.GetStrainGauges();
            // An index at or past the gauge count throws before any menu is built.
            if (strainGaugeIndex >= strainGauges.Length) throw new ArgumentOutOfRangeException(nameof(strainGaugeIndex));

            ReferenceStrainGauge p = strainGauges[strainGaugeIndex];
            ContextMenuActionType allowedActions = ContextMenuActionType.None;
            // With manipulation enabled every action and value bit is offered. Otherwise only
            // Delete and VectorsHidden are offered and no values, so a locked gauge can still be
            // deleted or have its vectors toggled. allowedActions collects the flags the gauge
            // currently has set.
            ContextMenuActionType availableActions = ManipulationEnabled ? (ContextMenuActionType)~0L : ContextMenuActionType.Delete | ContextMenuActionType.VectorsHidden;
            ContextMenuValueType availableValues = ManipulationEnabled ? (ContextMenuValueType)~0 : ContextMenuValueType.None;
            // Align-with-XY counts as set only when the rotation's magnitude is below
            // double.Epsilon, so any nonzero rotation leaves it off.
            if (Math.Abs(p.Rotation) < double.Epsilon) {
                allowedActions |= ContextMenuActionType.AlignWithXy;
            }

            if (p.KeepAspectRatio) {
                allowedActions |= ContextMenuActionType.KeepAspectRatio;
            }

            if (p.HideVectors) {
                allowedActions |= ContextMenuActionType.VectorsHidden;
            }

            var ctxMenu = GetOrCreateContextMenu(p.SupportedGraphDataValueTypes2D, p.SupportedGraphDataValueTypes3D, PrimitivesOverlayContextMenuFlags.HasTensorTypeSelection);
            // The tensor-type combo box may be absent, so it is null-checked. The width and height
            // combos are used without a check.
            var tensorTypes = ctxMenu.GetComboBoxOrNull(ContextMenuValueType.TensorType);
            if (tensorTypes != null) tensorTypes.SelectedItem = p.TensorType.GetDescription();
            ctxMenu.GetComboBoxOrNull(ContextMenuValueType.Width).Text = p.Width.ToStringInUi();
            ctxMenu.GetComboBoxOrNull(ContextMenuValueType.Height).Text = p.Height.ToStringInUi();
            // An empty graph-data array is passed, so the menu lists no graph value types for
            // strain gauges.
            ctxMenu.Show(strainGaugeIndex, p.Name, Array.Empty<GraphDataValueType>(), availableValues, availableActions, allowedActions, Is2D, p.IsDecorator, imageLocation);
        }

        #region Event handlers

        private void GlCanvas_MouseDown(object sender, MouseEventArgs e) {
            // Only a left click during primitive entry creates a gauge; any other click is ignored
            // here.
            if (e.Button == MouseButtons.Left && PrimitiveEntryActive) {
                // Create rectangle defining strain gauge with the mouse click as a center
                var pMouseImg = GLCanvas.ConvertScreenToImagePoint(e.Location.X, e.Location.Y);
                var pMouse = ConvertMmToPxIfNeeded(pMouseImg);
                // The corners sit 50 units either side of the click in the converted coordinates.
                // A click at (200, 300) gives p0 (150, 250), pX (250, 250), pY (150, 350) and pXY
                // (250, 350).
                var p0 = new DoublePoint(pMouse.X - 50.0, pMouse.Y - 50.0);
                var pX = new DoublePoint(pMouse.X + 50.0, pMouse.Y - 50.0);
                var pY = new DoublePoint(pMouse.X - 50.0, pMouse.Y + 50.0);
                var pXY = new DoublePoint(pMouse.X + 50.0, pMouse.Y + 50.0);
                // Converting screen (0, 0) and (60, 60) to image points turns 60 screen pixels
                // into image units at the current zoom, so the initial size follows the view
                // scale.
                var origin = ConvertMmToPxIfNeeded(GLCanvas.ConvertScreenToImagePoint(0, 0));
                var pInitSize = ConvertMmToPxIfNeeded(GLCanvas.ConvertScreenToImagePoint(StrainGaugesInitialLength, StrainGaugesInitialLength));
                var conv = RefDataPx.PointConverter;
                // w1 is the X span times millimetres per pixel. With origin.X 0, pInitSize.X 120,
                // DistanceMm 10 and DistancePx 100, mmPerPx is 0.1 and w1 is 12.
                var mmPerPx = conv.DistanceMm / conv.DistancePx;
                double w1 = Math.Abs(pInitSize.X - origin.X) * mmPerPx;
                var sg = ReferencePrimitiveBase.Create(p0, pX, pY, pXY, w1);
                RefDataPx.AddPrimitive(sg);
            }
        }

        private void Overlay_MarkerMoved(object sender, QuadChangedEventArgs e) {
            // The dragged marker's position is converted with ConvertMmToPxIfNeeded before it
            // reaches the modifier, like the click position on creation.
            RefDataPx.StrainGaugeModifier.Change(e.QuadId, ConvertMmToPxIfNeeded(e.FirstMarkerPosition));
        }

        private void Overlay_QuadRotated(object sender, QuadRotatedEventArgs e) {
            // The rotation angle is passed on unchanged.
            RefDataPx.StrainGaugeModifier.Rotate(e.QuadId, e.Angle);
        }

        private void Overlay_QuadSelected(object sender, QuadSelectedEventArgs e) {
            // Deletion needs Shift as the only modifier key, because of the exact equality test,
            // so Shift+Ctrl does nothing. A right click opens the menu whether or not manipulation
            // is enabled.
            if (e.Button == MouseButtons.Left && ManipulationEnabled && Control.ModifierKeys == Keys.Shift) {
                RefDataPx.RemovePrimitive(PrimitiveType, e.QuadId);
            } else if (e.Button == MouseButtons.Right) {
                ShowUpdatedContextMenu(e.QuadId, e.Location);
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// If there is no tracked data, the method returns without touching the quads. The loop
        /// runs over the tracked gauges and reads reference gauges at the same index, so the two
        /// arrays must be in the same order and the reference array at least as long.
        /// </summary>
        public override void UpdateRenderables() {
            var primitives = RefDataPx.GetStrainGauges();
            var generalPrimitives = TrackedDataPxOrMm?.GetRenderableStrainGauges();
            if (generalPrimitives == null) return;

            for (int i = 0; i < generalPrimitives.Length; i++) {
                var primitive = primitives[i];
                var generalPrimitive = generalPrimitives[i];
                var glQuad = Overlay.Quads.AddOrModify(i);
                // A quad is drawn only when its tracked quad is valid and the reference gauge is
                // not hidden.
                glQuad.IsEnabled = generalPrimitive.Quad.IsValid && !primitive.IsHidden;
                glQuad.Marker0.Position = generalPrimitive.Quad.Point0;
                glQuad.MarkerX.Position = generalPrimitive.Quad.PointX;
                glQuad.MarkerY.Position = generalPrimitive.Quad.PointY;
                glQuad.MarkerXy.Position = generalPrimitive.Quad.PointXy;

                glQuad.SetCenter(generalPrimitive.Center.ToNullablePointF());
                // Sizes are shown with up to three decimals, so 12.5 becomes "12.5 mm". The labels
                // are empty while manipulation is off.
                glQuad.AxisXLabel = ManipulationEnabled ? primitive.Width.ToString("0.###") + " mm" : string.Empty;
                glQuad.AxisYLabel = ManipulationEnabled ? primitive.Height.ToString("0.###") + " mm" : string.Empty;

                var table = generalPrimitive as IVectorData;
                // Basis vectors are drawn only for tracked gauges that carry vector data, have a
                // valid centre and do not hide vectors. Element 4 of each vector array is used, or
                // a zero point when there are fewer than five entries. The gauge name then
                // replaces the width text on the X axis label.
                if (table != null && generalPrimitive.Center.IsValid && !primitive.HideVectors) {
                    var primaryVector = table.Vectors.Get(GraphDataValueType.BasisMajor);
                    var secondaryVector = table.Vectors.Get(GraphDataValueType.BasisMinor);
                    glQuad.PrimaryVector = primaryVector.Length >= 5 ? primaryVector[4].ToPointF() : (PointF)default;
                    glQuad.SecondaryVector = secondaryVector.Length >= 5 ? secondaryVector[4].ToPointF() : (PointF)default;
                    glQuad.Name = string.Empty;
                    glQuad.AxisXLabel = primitive.Name;
                } else {
                    glQuad.SecondaryVector = glQuad.PrimaryVector = default;
                    glQuad.Name = primitive.Name;
                }
            }
            // Trims the quad collection to the tracked gauge count, which matches the indices
            // filled above.
            Overlay.Quads.TrimExcess(generalPrimitives.Length);
        }

        #endregion
    }
}
