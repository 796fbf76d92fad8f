/*
 * Renders single-point probes as composite markers and turns mouse input on them into edits of the
 * pixel-space reference data. UpdateProbes runs each refresh. It matches reference entries to
 * tracked points by index and sets each marker's name, position, colour, vector and info text. It
 * also sets up width markers for probes that support width tracking. Input flows the other way
 * through three handlers: canvas clicks add probes, marker clicks remove, pair or open a menu, and
 * marker drags write new positions back. Positions may arrive in millimetres, so each write
 * converts them to pixels first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.UI.Base.Controls.ContextMenus;
using EvraRen.Utilities;
using OpenGLCanvas2DLib;
using OpenGLCanvas2DProps.Components;
using OpenGLCanvas2DProps.Overlays;

namespace EvraRen.UI.Base.Controls.Overlays
{
    public abstract class SingleProbesOverlayBase : PrimitivesOverlayBase<CompositeMarkersOverlay>
    {
        /// <summary>
        /// The starting width offset, in screen pixels, used when a width line is first created.
        /// </summary>
        private const int InitialWidthPointsDistance = 30;

        private static readonly Color NotFoundProbeColor = Color.OrangeRed;

        private readonly Color _defaultProbeColor;

        protected SingleProbesOverlayBase(OpenGLCanvas2D glCanvas, PrimitiveType type, Color defaultProbeColor)
            : base(glCanvas, type)
        {
            _defaultProbeColor = defaultProbeColor;
            // The handlers are attached once, in the constructor, for the lifetime of the overlay.
            glCanvas.MouseDown += GlCanvas_MouseDown;
            Overlay.MarkerSelected += Overlay_MarkerSelected;
            Overlay.MarkerMoved += Overlay_MarkerMoved;
        }

        protected override ContextMenuValueType ContextMenuValueTypes2D => ContextMenuValueType.None;

        protected override ContextMenuValueType ContextMenuValueTypes3D => ContextMenuValueType.None;

        protected override CompositeMarkersOverlay CreateOverlay(OpenGLCanvas2D glCanvas)
        {
            return new CompositeMarkersOverlay(glCanvas, false);
        }

        public override void RefreshTemplateEvalutions()
        {
            // Does nothing when manipulation is off or no template size is set. Markers whose
            // template is hidden, such as fixed points, are not evaluated.
            if (!ManipulationEnabled || TemplateSize.IsEmpty)
            {
                return;
            }

            foreach (var item in Overlay.CompositeMarkers.Where(item => !item.MainMarker.TemplateHidden))
            {
                item.TemplateColor = EvaluateMarkerTemplate(item.Position, false);
            }
        }

        public override void RefreshWidthTemplateEvalutions()
        {
            if (!ManipulationEnabled || WidthTemplateSize.IsEmpty)
            {
                return;
            }

            // Only markers with width tracking on have their two width markers evaluated, each
            // against the width template.
            foreach (var item in Overlay.CompositeMarkers)
            {
                if (item.IsWidthTrackingEnabled)
                {
                    item.FirstWidthMarker.TemplateColor = EvaluateMarkerTemplate(item.FirstWidthMarker.Position, true);
                    item.SecondWidthMarker.TemplateColor = EvaluateMarkerTemplate(item.SecondWidthMarker.Position, true);
                }
            }
        }

        protected override void UpdateTemplateSize()
        {
            foreach (var item in Overlay.CompositeMarkers.Where(item => !item.MainMarker.TemplateHidden))
            {
                item.TemplateSize = TemplateSize;
            }
        }

        protected override void UpdateWidthTemplateSize()
        {
        }

        protected void UpdateProbes(IReadOnlyList<ReferencePrimitiveBase> probeInfo, IPoint[] probes)
        {
            // A null array means there is no tracked data, so the existing markers are left
            // untouched.
            if (probes == null)
            {
                return;
            }

            // probeInfo is indexed in step with probes, so it must hold at least probes.Length
            // entries. Markers are reused or created by index.
            for (var i = 0; i < probes.Length; i++)
            {
                var markerInfo = probeInfo[i];
                var reference = probes[i];
                var compositeMarker = Overlay.CompositeMarkers.AddOrModify(i);

                // A probe counts as found if its first estimate is present and valid. When
                // manipulation is off, a valid position alone is enough.
                var pointFound = (reference is IEstimated e && e.Estimates[0].HasValue && e.Estimates[0].Value.IsValid)
                                 || (!ManipulationEnabled && reference.Position.IsValid);

                compositeMarker.Name = markerInfo.Name;
                compositeMarker.IsEnabled = reference.Position.IsValid && !markerInfo.IsHidden;
                compositeMarker.Position = reference.Position;
                // In 2D every probe uses the overlay's colour. In 3D a probe that was not found is
                // drawn in orange-red.
                compositeMarker.Color = Is2D || pointFound ? _defaultProbeColor : NotFoundProbeColor;
                if (reference is IFixablePoint fixable)
                {
                    // A fixed point hides its template, which keeps it out of template sizing and
                    // evaluation.
                    compositeMarker.MainMarker.TemplateHidden = fixable.IsFixed;
                }

                var widthTrackable = reference as ISingleWidthLine;
                UpdateAsWidthTrackable(compositeMarker, widthTrackable, i);

                var info = markerInfo as IVectorSelectionInfo;
                // Shows the single vector of the selected type. If there is none, SingleOrDefault
                // yields the default value, which is then converted. The vector is drawn reversed
                // only for motion-component velocity.
                compositeMarker.Vector = info != null && reference is IVectorData data
                    ? data.Vectors.Get(info.ShownVectorType).SingleOrDefault().ToPointF()
                    : new PointF();

                compositeMarker.VectorReversed = info != null && info.ShownVectorType == GraphDataValueType.MotionComponentVelocity;

                compositeMarker.Info = GetMarkerInfo(markerInfo, pointFound);
            }

            // Runs after markers 0 to Length-1 have all been updated, passing the current probe
            // count.
            Overlay.CompositeMarkers.TrimExcess(probes.Length);
        }

        private void UpdateAsWidthTrackable(CompositeMarker compositeMarker, ISingleWidthLine? widthTrackable, int probeIndex)
        {
            if (widthTrackable is null)
            {
                return;
            }

            // Width tracking is only possible in 2D, and only when the probe tracks width or
            // already has a valid width line.
            var shallWidthTrackingBeEnabled = (widthTrackable.IsWidthTracked || widthTrackable.WidthLine.IsValid) && Is2D;

            compositeMarker.IsWidthTrackingEnabled = shallWidthTrackingBeEnabled;
            if (shallWidthTrackingBeEnabled)
            {
                var widthLine = widthTrackable.WidthLine;
                // A valid stored line always wins. Otherwise, with manipulation on, default width
                // points are made and written back to the reference data.
                if (widthLine.IsValid)
                {
                    compositeMarker.ForceWidthPoints(widthLine.StartPoint, widthLine.EndPoint);
                }
                else if (ManipulationEnabled)
                {
                    // Defaults to 30 px width
                    if (Math.Abs(compositeMarker.FirstWidthMarkerDistance) < float.Epsilon && Math.Abs(compositeMarker.SecondWidthMarkerDistance) < float.Epsilon)
                    {
                        var startImgPoint = GLCanvas.ConvertScreenToImagePoint(0, 0);
                        var endImgPoint = GLCanvas.ConvertScreenToImagePoint(InitialWidthPointsDistance, InitialWidthPointsDistance);

                        // Equal points mean the conversion gave no usable scale, so nothing is
                        // placed.
                        if (startImgPoint != endImgPoint)
                        {
                            var distance = Math.Abs(endImgPoint.X - startImgPoint.X);
                            compositeMarker.FirstWidthMarkerDistance = distance;
                            compositeMarker.SecondWidthMarkerDistance = distance;
                            compositeMarker.RepositionWidthMarkers();
                            RefDataPx.ChangeProbeWidthLine(PrimitiveType, probeIndex, ConvertMmToPxIfNeeded(compositeMarker.FirstWidthMarker.Position, null), ConvertMmToPxIfNeeded(compositeMarker.SecondWidthMarker.Position, null));
                        }
                    }
                    else
                    {
                        // Distances from earlier frames are kept. The markers are only moved back
                        // around the current position and then saved.
                        compositeMarker.RepositionWidthMarkers();
                        RefDataPx.ChangeProbeWidthLine(PrimitiveType, probeIndex, ConvertMmToPxIfNeeded(compositeMarker.FirstWidthMarker.Position, null), ConvertMmToPxIfNeeded(compositeMarker.SecondWidthMarker.Position, null));
                    }
                }
                else
                {
                    // Without a valid line and without manipulation, there is nothing to show or
                    // edit, so tracking is switched off.
                    compositeMarker.IsWidthTrackingEnabled = false;
                }
            }
        }

        private string GetMarkerInfo(ReferencePrimitiveBase info, bool pointFound)
        {
            if (!ManipulationEnabled)
            {
                return string.Empty;
            }

            if (Is2D)
            {
                // In 2D the label reads "length; width mm", but only when both values exist.
                // SingleOrDefault throws if either has more than one value.
                var sizeGraphData = GraphDataMm.GetPrimitiveGraphDataUnits(info.Name, GraphDataValueType.LengthEuclidean).SingleOrDefault();
                var widthGraphData = GraphDataMm.GetPrimitiveGraphDataUnits(info.Name, GraphDataValueType.WidthEuclidean).SingleOrDefault();

                var length = sizeGraphData?.DataValue;
                var width = widthGraphData?.DataValue;

                if (length.HasValue && width.HasValue)
                {
                    return $"{length.Value.ToStringInUi()}; {width.Value.ToStringInUi()} mm";
                }
            }
            else
            {
                // In 3D, "~" marks a decorator and "??" marks a probe that was not found.
                if (info.IsDecorator)
                {
                    return "~";
                }
                else if (!pointFound)
                {
                    return "??";
                }
            }

            return string.Empty;
        }

        private void GlCanvas_MouseDown(object sender, MouseEventArgs e)
        {
            // A left click while probe entry is active adds a new probe at the clicked image
            // point, converted to pixels.
            if (e.Button == MouseButtons.Left && PrimitiveEntryActive)
            {
                var pointAux = GLCanvas.ConvertScreenToImagePoint(e.Location.X, e.Location.Y);
                var point = ConvertMmToPxIfNeeded(pointAux, null);
                var markerInfo = ReferencePrimitiveBase.Create(PrimitiveType, new[] { point });
                RefDataPx.AddPrimitive(markerInfo);
            }
        }

        private void Overlay_MarkerSelected(object sender, MarkerSelectedEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (ManipulationEnabled)
                {
                    // A Shift+left click deletes the probe. Calibration probes are excluded, so
                    // the one seeded probe cannot be removed this way.
                    if (Control.ModifierKeys == Keys.Shift && PrimitiveType != PrimitiveType.CalibrationProbe)
                    {
                        RefDataPx.RemovePrimitive(PrimitiveType, e.MarkerId);
                        return;
                    }
                    else if (RefDataPx.IsProbePairingActive && PrimitiveType == PrimitiveType.PointProbe)
                    {
                        // Pairing takes two clicks: the first stores the index, and a click on a
                        // different probe pairs the two. If pairing fails, the stored index is
                        // kept so another probe can be tried. Clicking the stored probe again just
                        // stores it again.
                        if (RefDataPx.FirstProbeIndexToPair >= 0 && e.MarkerId != RefDataPx.FirstProbeIndexToPair)
                        {
                            if (RefDataPx.GroupingModifier.PairProbes(RefDataPx.FirstProbeIndexToPair, e.MarkerId))
                            {
                                RefDataPx.FirstProbeIndexToPair = -1;
                                return;
                            }   
                        }
                        else
                        {
                            RefDataPx.FirstProbeIndexToPair = e.MarkerId;
                            return;
                        }
                    }
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                // A right click opens the context menu whether or not manipulation is enabled.
                ShowUpdatedContextMenu(e.MarkerId, e.Location);
            }
        }

        private void Overlay_MarkerMoved(object sender, CompositeMarkerChangedEventArgs e)
        {
            // The main point and both width points are converted together and sent in one
            // ChangeProbe call.
            var markerPos = ConvertMmToPxIfNeeded(e.MarkerPosition, null);
            var firstIndexPos = ConvertMmToPxIfNeeded(e.FirstWidthMarkerPosition, null);
            var secondIndexPos = ConvertMmToPxIfNeeded(e.SecondWidthMarkerPosition, null);

            RefDataPx.ChangeProbe(PrimitiveType, e.MarkerId, markerPos, firstIndexPos, secondIndexPos);
        }
    }
}
