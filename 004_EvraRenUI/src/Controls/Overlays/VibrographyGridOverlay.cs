/*
 * Draws a grid of valued nodes on an OpenGL canvas as polygon 0 of a mapped-area overlay, colored
 * against either a circular (phase) or linear color scale HUD. UpdateGrid must run before
 * UpdateValues: it places nodes, validity and indices, then UpdateValues fills one value per node
 * and sets the HUD titles. In phase mode, selecting a node toggles a zero reference node; later
 * UpdateValues calls show values relative to it, and ZeroValueIndexChanged reports the new index.
 */
using System;
using System.Linq;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Utilities;
using OpenGLCanvas2DLib;
using OpenGLCanvas2DProps.Components;
using OpenGLCanvas2DProps.HUDs;
using OpenGLCanvas2DProps.Overlays;
using OpenGLCanvasBase;


namespace EvraRen.UI.Controls.Overlays {
    internal class VibrographyGridOverlay {
        /// <summary>
        /// displayPhase picks exactly one of the two HUDs; phase mode fixes the polygon scale to
        /// -1..1, the same range UpdateValues wraps differences into.
        /// </summary>
        public VibrographyGridOverlay(OpenGLCanvas2D glCanvas, bool displayPhase) {
            _overlay = new MappedAreaOverlay(glCanvas, false) { Visible = false };
            _overlay.PolygonMovedOrSelected += Overlay_PolygonMovedOrSelected;
            glCanvas.RegisterOverlay(_overlay);
            _polygon = _overlay.ValuedPolygons.AddOrModify(0);

            if (displayPhase) {
                _circularScaleHud = new CircularColorScaleHud(glCanvas, false) { Visible = false };
                glCanvas.RegisterOverlay(_circularScaleHud);
                _polygon.CircularScaleEnabled = true;
                _polygon.ScaleMin = -1;
                _polygon.ScaleMax = 1;
            }
            else {
                _linearScaleHud = new LinearColorScaleHud(glCanvas, false) { Visible = false };
                glCanvas.RegisterOverlay(_linearScaleHud);
            }
        }


        public event EventHandler<ZeroValueIndexChangedEventArgs> ZeroValueIndexChanged;



        /// <summary>
        /// Setting shows or hides the overlay and whichever HUD exists together; the getter reads
        /// only the overlay.
        /// </summary>
        public bool Visible {
            get { return _overlay.Visible; }
            set {
                _overlay.Visible = value;
                if (_circularScaleHud != null) _circularScaleHud.Visible = value;
                if (_linearScaleHud != null) _linearScaleHud.Visible = value;
            }
        }

        /// <summary>
        /// validityFlags needs at least one entry per grid point. Any zero reference is dropped
        /// first, since its index may not exist in the new grid; ZeroValueIndexChanged is not
        /// raised for this reset.
        /// </summary>
        public void UpdateGrid(ReferencePolygonalArea polygonalArea, bool[] validityFlags, uint[] indices) {
            _polygonalArea = polygonalArea;

            // Reset values and zero base indexes
            if (_zeroValueIndex != -1) {
                _polygon.Nodes[_zeroValueIndex].Appearance = NodeAppearanceType.Normal;
                _zeroValueIndex = -1;
            }

            for (var i = 0; i < polygonalArea.GridPoints.Length; i++) {
                // Checked before AddOrModify, which can append the node; only newly created nodes
                // get IsValueShown set, so existing ones keep their setting.
                var newMarker = i >= _polygon.Nodes.Count;
                var nodeMarker = _polygon.Nodes.AddOrModify(i);
                if (newMarker) nodeMarker.IsValueShown = true;
                nodeMarker.Position = polygonalArea.GridPoints[i].ToPointF();
                nodeMarker.IsValid = validityFlags[i];
            }

            _polygon.Nodes.TrimExcess(polygonalArea.GridPoints.Length);
            _polygon.SetIndices(indices);
        }

        /// <summary>
        /// Needs exactly one value per current node; a null value paints its node as 0.
        /// </summary>
        public void UpdateValues(double?[] values, string description) {
            if (_polygonalArea == null) {
                throw new InvalidOperationException("No grid loaded yet, use UpdateGrid() method first!");
            }

            if (_polygon.Nodes.Count != values.Length) {
                throw new ArgumentException("The number of input values must match the number of nodes in loaded polygon (grid)!");
            }

            for (var i = 0; i < _polygon.Nodes.Count; i++) {
                if (values[i].HasValue) {
                    // If zero base value is selected, set differences from its selected value to node values (RHS modular arithmetic)
                    if (_zeroValueIndex != -1 && values[_zeroValueIndex].HasValue) {
                        var baseValue = values[_zeroValueIndex].Value;
                        var difference = values[i].Value - baseValue;
                        if (difference < -1) {
                            difference += 2;
                        }
                        else if (difference > 1) {
                            difference -= 2;
                        }
                        _polygon.Nodes[i].Value = (float)difference;
                    }
                    else {
                        _polygon.Nodes[i].Value = (float)values[i].Value;
                    }
                }
                else {
                    _polygon.Nodes[i].Value = 0.0f;
                }
            }

            if(_circularScaleHud != null) {

                _circularScaleHud.TitleFirst = _polygonalArea.Name + ":";
                _circularScaleHud.TitleSecond = description;
            }

            if(_linearScaleHud != null) {

                // Min and Max skip nulls and use raw, not differenced, values: {null, 2.5, -1}
                // gives -1..2.5. For an empty or all-null array the result is null and ?? falls
                // back to 0.
                _polygon.ScaleMin = _linearScaleHud.MinValue = (float?)values.DefaultIfEmpty().Min() ?? 0;
                _polygon.ScaleMax = _linearScaleHud.MaxValue = (float?)values.DefaultIfEmpty().Max() ?? 0;

                _linearScaleHud.TitleFirst = _polygonalArea.Name + ":";
                _linearScaleHud.TitleSecond = description;
            }
        }

        /// <summary>
        /// One texture is shared by the overlay and the existing HUD.
        /// </summary>
        public void SetColorScale(OpenGLCanvasBase.CountedRef<ManagedTexture> texture) {
            _overlay.ColorScaleTexture = texture;
            if( _circularScaleHud != null) _circularScaleHud.ColorScaleTexture = texture;
            if( _linearScaleHud != null) _linearScaleHud.ColorScaleTexture = texture;
        }


        #region Data members

        /// <summary>
        /// Exactly one HUD field is non-null, set by the constructor; the null checks elsewhere
        /// select the active mode.
        /// </summary>
        private readonly CircularColorScaleHud _circularScaleHud;
        private readonly LinearColorScaleHud _linearScaleHud;
        private readonly MappedAreaOverlay _overlay;
        private readonly ValuedPolygon _polygon;
        /// <summary>
        /// Null until the first UpdateGrid call, which UpdateValues checks.
        /// </summary>
        private ReferencePolygonalArea _polygonalArea;
        /// <summary>
        /// -1 means no zero reference node.
        /// </summary>
        private int _zeroValueIndex = -1;

        #endregion


        #region Event handlers

        /// <summary>
        /// Acts only in phase mode and only when a node was auto-selected. Selecting the current
        /// reference clears it, any other node replaces it: with reference 3, selecting 3 gives -1,
        /// selecting 5 gives 5.
        /// </summary>
        private void Overlay_PolygonMovedOrSelected(object sender, PolygonChangedOrSelectedEventArgs e) {
            if (_circularScaleHud == null) return;

            var polygon = _overlay.ValuedPolygons[e.PolygonId];
            if (polygon.AutoSelectedNodeId == -1) return;

            // Reset current zero value indicator - if exists
            if (_zeroValueIndex != -1) polygon.Nodes[_zeroValueIndex].Appearance = NodeAppearanceType.Normal;

            // Change zero base indicator to new selection
            _zeroValueIndex = _zeroValueIndex != polygon.AutoSelectedNodeId ? polygon.AutoSelectedNodeId : -1;

            // write new zero indicator to grid nodes
            if (_zeroValueIndex != -1) polygon.Nodes[_zeroValueIndex].Appearance = NodeAppearanceType.SpecialMarker;

            // call callback event 
            if (ZeroValueIndexChanged != null) {
                
                // Node values are not recomputed here; the new reference affects them only on the
                // next UpdateValues call.
                ZeroValueIndexChanged(this, new ZeroValueIndexChangedEventArgs(_zeroValueIndex));
                
            }
        }

        #endregion
    }
}
