/*
 * Shows thermal probes as single-probe markers. When frame data is set, each marker is labelled
 * with the temperature read from that frame at the marker's pixel. SetThermalData swaps the held
 * frame reference and releases the old one, and the labels are refreshed then and after every
 * UpdateRenderables. An external calibration flag decides whether TsaData graph values appear in
 * the right-click menu.
 */
using EvraRen.Domain.Cameras;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.UI.Base.Controls.ContextMenus;
using EvraRen.Utilities;
using OpenGLCanvas2DLib;
using OpenGLCanvas2DProps.Components;
using System;
using System.Drawing;

namespace EvraRen.UI.Base.Controls.Overlays {
    public sealed class ThermalProbesOverlay : SingleProbesOverlayBase {
        /// <summary>
        /// This is this overlay's own counted reference to the current frame, or null when none is
        /// held; ReleaseFrameIfAny disposes it.
        /// </summary>
        private CountedRef<CameraFrameData> _frameData;
        private RangeD _tempRange;
        private bool _thermalCalibrationActive;

        public ThermalProbesOverlay(OpenGLCanvas2D glCanvas) : base(glCanvas, PrimitiveType.ThermalProbe, Color.Orange) { }

        public void SetThermalCalibrationActive(bool value) {
            _thermalCalibrationActive = value;
        }

        #region Abstract property definitions

        protected override ContextMenuValueType ContextMenuValueTypes2D => ContextMenuValueType.YoungsModulus;
        protected override ContextMenuActionType ContextMenuActionTypes2D => ContextMenuActionType.Hide | ContextMenuActionType.Delete;
        protected override ContextMenuActionType ContextMenuActionTypes3D => ContextMenuActionType.None;

        #endregion

        /// <summary>
        /// The previous frame is released first, then the new one is taken through CopyOrNull, so
        /// this overlay holds its own reference alongside the caller's.
        /// </summary>
        public void SetThermalData(CountedRef<CameraFrameData> frameData, RangeD tempRange) {
            ReleaseFrameIfAny();
            _frameData = frameData.CopyOrNull();
            _tempRange = tempRange;
            RefreshShownTemperaturesIfNeeded();
        }

        protected override void ShowUpdatedContextMenu(int probeIndex, PointF imageLocation) {
            var thermalProbes = RefDataPx.GetThermalProbes();
            if (probeIndex >= thermalProbes.Length) throw new ArgumentOutOfRangeException(nameof(probeIndex));

            ReferenceThermalProbe p = thermalProbes[probeIndex];
            ContextMenuActionType allowedActions = ContextMenuActionType.None;
            // When manipulation is off, only Delete is offered. allowedActions stays None for
            // probes.
            ContextMenuActionType availableActions = ManipulationEnabled ? (ContextMenuActionType)~0L : ContextMenuActionType.Delete;
            ContextMenuValueType availableValues = ManipulationEnabled ? (ContextMenuValueType)~0 : ContextMenuValueType.None;
            var graphDataTypes = new System.Collections.Generic.List<GraphDataValueType>();
            // Fixed probes add displacement types, and TsaData types are added only while thermal
            // calibration is inactive.
            if (p.IsFixed) graphDataTypes.AddRange(GraphDataValueTypeExtensions.Displacements);
            if (!_thermalCalibrationActive) graphDataTypes.AddRange(GraphDataValueTypeExtensions.TsaData);
            GetOrCreateContextMenu(p.SupportedGraphDataValueTypes2D, p.SupportedGraphDataValueTypes3D, PrimitivesOverlayContextMenuFlags.None).Show(probeIndex, p.Name, graphDataTypes.ToArray(), availableValues, availableActions, allowedActions, Is2D, p.IsDecorator, imageLocation);
        }

        #region Public methods

        public override void UpdateRenderables() {
            UpdateProbes(RefDataPx.GetThermalProbes(), TrackedDataPxOrMm?.GetRenderableThermalProbes());
            RefreshShownTemperaturesIfNeeded();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Labels are left alone while manipulation is off or no frame is held. Marker positions
        /// are cast to int pixel coordinates, and a null temperature clears the label instead of
        /// showing "T=… C".
        /// </summary>
        private void RefreshShownTemperaturesIfNeeded() {
            if (!ManipulationEnabled || _frameData == null) return;
            CameraFrameData frameData = _frameData.Value;

            foreach (CompositeMarker e in Overlay.CompositeMarkers) {
                double? temp = frameData.MapDataToTemperature((int)e.Position.X, (int)e.Position.Y, _tempRange);
                e.Info = temp != null ? "T=" + ((double)temp).ToStringInUi() + " C" : string.Empty;
            }
        }

        /// <summary>
        /// Nulling the field after Dispose makes a second call a no-op, which lets SetThermalData
        /// and Dispose both call this.
        /// </summary>
        private void ReleaseFrameIfAny() {
            if (_frameData != null) {
                _frameData.Dispose();
                _frameData = null;
            }
        }

        #endregion

        /// <summary>
        /// The held frame is released after the base cleanup.
        /// </summary>
        public override void Dispose() {
            base.Dispose();
            ReleaseFrameIfAny();
        }
    }
}
