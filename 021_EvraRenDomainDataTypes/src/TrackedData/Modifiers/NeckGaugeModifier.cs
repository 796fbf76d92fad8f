using System;
using System.Linq;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.TrackedData.Modifiers
{
    /// <summary>
    /// Change configuration of whole neck gauge and how to validate this change.
    /// </summary>
    public class NeckGaugeModifier : ReferenceDataModifierBase
    {
        private readonly INeckGaugeInitializer _neckGaugeInitializer;
        private readonly IPxToMmPointConverter _pointConverter;

        internal NeckGaugeModifier(IReferenceTrackedData referenceData, INeckGaugeInitializer neckGaugeInitializer, IPxToMmPointConverter pointConverter) : base(referenceData)
        {
            _neckGaugeInitializer = neckGaugeInitializer;
            _pointConverter = pointConverter;
        }

        /// <summary>
        /// Change position of line and center of main rectangle.
        /// </summary>
        /// <param name="neckGaugeIndex">Index of neck gauge that is being changed.</param>
        /// <param name="center">Center of rectangle in px.</param>
        /// <param name="width">Width of rectangle in px.</param>
        /// <param name="height">Height of rectangle in px.</param>
        /// <param name="lineStartPoint">Start of line in px.</param>
        /// <param name="lineEndPoint">End of line in px.</param>
        public void ChangeMain(int neckGaugeIndex, DoublePoint center, double width, double height, DoublePoint lineStartPoint, DoublePoint lineEndPoint)
        {
            var neckGauge = GetPrimitive<ReferenceNeckGauge>(PrimitiveType.NeckGauge, neckGaugeIndex);
            neckGauge.Move(new[] { lineStartPoint, lineEndPoint });
            neckGauge.Rectangle = new DoubleRectangle(center, width, height, 0);
            Reinit(neckGauge);
            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.Moved, PrimitiveType.NeckGauge, neckGaugeIndex));
        }

        /// <summary>
        /// Change position and dimensions of jaws area rectangle.
        /// </summary>
        /// <param name="neckGaugeIndex">Index of neck gauge that is being changed.</param>
        /// <param name="center">Center of rectangle in px.</param>
        /// <param name="width">Width of rectangle in px.</param>
        /// <param name="height">Height of rectangle in px.</param>
        /// <param name="lineStartPoint">Start of line in px.</param>
        /// <param name="lineEndPoint">End of line in px.</param>
        public void ChangeJawsArea(int neckGaugeIndex, DoublePoint center, double width, double height, DoublePoint lineStartPoint, DoublePoint lineEndPoint)
        {
            var neckGauge = GetPrimitive<ReferenceNeckGauge>(PrimitiveType.NeckGauge, neckGaugeIndex);
            neckGauge.JawsRectangle = new DoubleRectangle(center, width, height, 0);
            Reinit(neckGauge);
            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.Moved, PrimitiveType.NeckGauge, neckGaugeIndex));
        }

        /// <summary>
        /// Set height of neck gauge rectangle (when line is horizontal) or width of neck gauge rectangle (when line is vertical).
        /// </summary>
        /// <param name="neckGaugeIndex">Index of neck gauge that is being changed.</param>
        /// <param name="size">New dimension of rectangle in px.</param>
        public void ExpandMain(int neckGaugeIndex, float size)
        {
            var neckGauge = GetPrimitive<ReferenceNeckGauge>(PrimitiveType.NeckGauge, neckGaugeIndex);
            // The dimension changed here runs across the line, so Reinit runs without recreating
            // the cross sections, and the existing width lines and fixed flags are kept.
            neckGauge.Rectangle = neckGauge.LineIsHorizontal ?
                new DoubleRectangle(neckGauge.Rectangle.Center, neckGauge.Rectangle.Width, size, 0) :
                new DoubleRectangle(neckGauge.Rectangle.Center, size, neckGauge.Rectangle.Height, 0);
            Reinit(neckGauge, false);
            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.NeckGaugeSectionsChanged, PrimitiveType.None, -1, -1));
        }

        /// <summary>
        /// Set width of jaws area rectangle (when line is horizontal) or height of jaws area rectangle (when line is vertical).
        /// </summary>
        /// <param name="neckGaugeIndex">Index of neck gauge that is being changed.</param>
        /// <param name="size">New dimension of rectangle in px.</param>
        public void ExpandJawsArea(int neckGaugeIndex, float size)
        {
            var neckGauge = GetPrimitive<ReferenceNeckGauge>(PrimitiveType.NeckGauge, neckGaugeIndex);

            // For the jaws the changed dimension runs along the line, the opposite of ExpandMain.
            neckGauge.JawsRectangle = neckGauge.LineIsHorizontal ?
                new DoubleRectangle(neckGauge.JawsRectangle.Center, size, neckGauge.JawsRectangle.Height, 0) :
                new DoubleRectangle(neckGauge.JawsRectangle.Center, neckGauge.JawsRectangle.Width, size, 0);
            Reinit(neckGauge, false);
            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.NeckGaugeSectionsChanged, PrimitiveType.None, -1, -1));
        }

        /// <summary>
        /// Set line length and position of main rectangle to fit the line.
        /// </summary>
        /// <param name="neckGaugeIndex">Index of neck gauge that is being changed.</param>
        /// <param name="length">New line length in mm.</param>
        public void SetLineLength(int neckGaugeIndex, double length)
        {
            if (_pointConverter is null)
            {
                throw new InvalidOperationException("Point converter was not assigned!");
            }

            if (length <= 0)
            {
                return;
            }

            var neckGauge = GetPrimitive<ReferenceNeckGauge>(PrimitiveType.NeckGauge, neckGaugeIndex);
            var originalMmLine = neckGauge.Line;
            // The names are swapped relative to their content: Line is converted px to mm here,
            // resized to a length in mm, and converted back below. Resizing happens in mm because
            // the requested length is in mm.
            var originalPxLine = new DoubleLine(_pointConverter.ConvertPxToMm(originalMmLine.StartPoint), _pointConverter.ConvertPxToMm(originalMmLine.EndPoint));
            // Length values of 0 or less are ignored above, so Resize only ever receives a
            // positive length.
            var resizedPxLine = originalPxLine.Resize(length, new DoublePoint(), false, false);
            var resizedMmLine = new DoubleLine(_pointConverter.ConvertMmToPx(resizedPxLine.StartPoint), _pointConverter.ConvertMmToPx(resizedPxLine.EndPoint));
            var rectangleCenter = (resizedMmLine.StartPoint + resizedMmLine.EndPoint) * 0.5;
            double rectangleWidth, rectangleHeight;
            if (neckGauge.LineIsHorizontal)
            {
                rectangleWidth = Math.Abs(resizedMmLine.StartPoint.X - resizedMmLine.EndPoint.X);
                // Across the line the rectangle keeps at least its current size; along the line it
                // takes the new line extent, so the rectangle always spans the whole line.
                rectangleHeight = Math.Max(Math.Abs(resizedMmLine.StartPoint.Y - resizedMmLine.EndPoint.Y), neckGauge.Rectangle.Height);
            }
            else
            {
                rectangleWidth = Math.Max(Math.Abs(resizedMmLine.StartPoint.X - resizedMmLine.EndPoint.X), neckGauge.Rectangle.Width);
                rectangleHeight = Math.Abs(resizedMmLine.StartPoint.Y - resizedMmLine.EndPoint.Y);
            }

            ChangeMain(neckGaugeIndex, rectangleCenter, rectangleWidth, rectangleHeight, resizedMmLine.StartPoint, resizedMmLine.EndPoint);
        }

        /// <summary>
        /// Change line and detected edges from line/rectangle intersection.
        /// </summary>
        /// <param name="neckGaugeIndex">Index of neck gauge that is being changed.</param>
        /// <param name="widthLineIndex">Index of width line that is being changed.</param>
        /// <param name="location">New location of width detection line (px).</param>
        public void ChangeWidthLine(int neckGaugeIndex, int widthLineIndex, DoubleLine location)
        {
            if (_neckGaugeInitializer is null)
            {
                throw new InvalidOperationException("Neck gauge initializer was not assigned!");
            }

            if (_pointConverter is null)
            {
                throw new InvalidOperationException("Point converter was not assigned!");
            }

            var neckGauge = GetPrimitive<ReferenceNeckGauge>(PrimitiveType.NeckGauge, neckGaugeIndex);
            // An edited width line is marked as fixed so that later Reinit calls with
            // recreateCrossSections false do not re-detect it, and it is counted as valid.
            neckGauge.WidthLines[widthLineIndex] = location;
            neckGauge.WidthFixedFlags[widthLineIndex] = true;
            neckGauge.WidthLinesValidities[widthLineIndex] = true;
            if (neckGauge.IsWidthEqualized)
            {
                var line = neckGauge.Line;
                // The edited index is passed to MakeCrossSectionsSameLength, unlike the other
                // callers, which pass null. This may move the main line.
                _neckGaugeInitializer.MakeCrossSectionsSameLength(neckGauge.WidthLines, ref line, neckGauge.Rectangle, widthLineIndex, _pointConverter, neckGauge.EnforcedWidth, neckGauge.WidthLinesValidities);
                neckGauge.Move(new[] { line.StartPoint, line.EndPoint });
            }
            // The moved width line meets the main line elsewhere, so the anchor points are
            // recomputed.
            RefreshAnchorPoints(neckGauge);

            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.NeckGaugeSectionsChanged, PrimitiveType.None, -1, -1));
        }

        /// <summary>
        /// Cut whole neck gauge to smaller number of width detection lines.
        /// </summary>
        /// <param name="neckGaugeIndex">Index of neck gauge that is being changed.</param>
        /// <param name="numCrossSections">New number of width detection lines.</param>
        public void Cut(int neckGaugeIndex, int numCrossSections)
        {
            if (numCrossSections <= 0)
            {
                return;
            }

            var neckGauge = GetPrimitive<ReferenceNeckGauge>(PrimitiveType.NeckGauge, neckGaugeIndex);
            // The lines are always rebuilt, so any manually fixed width lines are lost.
            Reinit(neckGauge, true, numCrossSections);
            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.NeckGaugeSectionsChanged, PrimitiveType.None, -1, -1));
        }

        /// <summary>
        /// Rotate whole neck gauge: make it horizontal if it was vertical and vice versa.
        /// </summary>
        /// <param name="neckGaugeIndex">Index of neck gauge that is being changed.</param>
        public void Rotate(int neckGaugeIndex)
        {
            var neckGauge = GetPrimitive<ReferenceNeckGauge>(PrimitiveType.NeckGauge, neckGaugeIndex);

            neckGauge.LineIsHorizontal = !neckGauge.LineIsHorizontal;

            // Width and height swap while the center stays the same, and the line is then laid
            // through the center across the full new extent. A 100x20 rectangle with a vertical
            // line becomes 20x100 with a horizontal line 20 long.
            neckGauge.Rectangle = new DoubleRectangle(neckGauge.Rectangle.Center, neckGauge.Rectangle.Height, neckGauge.Rectangle.Width, 0);
            if (neckGauge.LineIsHorizontal)
            {
                neckGauge.Move(new[]
                {
                    new DoublePoint(neckGauge.Rectangle.Center.X - neckGauge.Rectangle.Width / 2, neckGauge.Rectangle.Center.Y),
                    new DoublePoint(neckGauge.Rectangle.Center.X + neckGauge.Rectangle.Width / 2, neckGauge.Rectangle.Center.Y)
                });
            }
            else
            {
                neckGauge.Move(new[]
                {
                    new DoublePoint(neckGauge.Rectangle.Center.X, neckGauge.Rectangle.Center.Y - neckGauge.Rectangle.Height / 2),
                    new DoublePoint(neckGauge.Rectangle.Center.X, neckGauge.Rectangle.Center.Y + neckGauge.Rectangle.Height / 2)
                });
            }
            // This uses a full Reinit because the old width lines were built for the other
            // orientation.
            Reinit(neckGauge);
            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.NeckGaugeSectionsChanged, PrimitiveType.None, -1, -1));
        }


        /// <summary>
        /// Toggle jaws detection layer of neck gauge.
        /// </summary>
        /// <param name="neckGaugeIndex">Index of neck gauge that is being changed.</param>
        /// <param name="enable">True if jaws detection layer should be enabled, false otherwise.</param>
        public void DetectJaws(int neckGaugeIndex, bool enable)
        {
            var neckGauge = GetPrimitive<ReferenceNeckGauge>(PrimitiveType.NeckGauge, neckGaugeIndex);
            neckGauge.JawsEnabled = enable;
            Reinit(neckGauge);
            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.Moved, PrimitiveType.NeckGauge, neckGaugeIndex));
        }

        /// <summary>
        /// Toggle whether width detection lines are independent or can be moved in bulk.
        /// </summary>
        /// <param name="neckGaugeIndex">Index of neck gauge that is being changed.</param>
        public void ToggleWidthLinesIndependent(int neckGaugeIndex)
        {
            var neckGauge = GetPrimitive<ReferenceNeckGauge>(PrimitiveType.NeckGauge, neckGaugeIndex);
            neckGauge.AreWidthLinesIndependent = !neckGauge.AreWidthLinesIndependent;
            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.NeckGaugeSectionsChanged, PrimitiveType.None, -1, -1));
        }

        /// <summary>
        /// Toggle equalization of the width detection lines. When there are intersections with vaguely separate edges, they might result in various different sizes of sections. Equalizing will make all sections of same size.
        /// </summary>
        /// <param name="neckGaugeIndex">Index of neck gauge that is being changed.</param>
        public void ToggleWidthEqualized(int neckGaugeIndex)
        {
            if (_neckGaugeInitializer is null)
            {
                throw new InvalidOperationException("Neck gauge initializer was not assigned!");
            }

            if (_pointConverter is null)
            {
                throw new InvalidOperationException("Point converter was not assigned!");
            }

            var neckGauge = GetPrimitive<ReferenceNeckGauge>(PrimitiveType.NeckGauge, neckGaugeIndex);
            neckGauge.IsWidthEqualized = !neckGauge.IsWidthEqualized;
            if (neckGauge.IsWidthEqualized)
            {
                var line = neckGauge.Line;
                _neckGaugeInitializer.MakeCrossSectionsSameLength(neckGauge.WidthLines, ref line, neckGauge.Rectangle, null, _pointConverter, neckGauge.EnforcedWidth, neckGauge.WidthLinesValidities);
                neckGauge.Move(new[] { line.StartPoint, line.EndPoint });
                RefreshAnchorPoints(neckGauge);
            }
            else
            {
                // Turning equalization off also drops any enforced width, so turning it on again
                // equalizes freely.
                neckGauge.EnforcedWidth = null;
            }

            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.NeckGaugeSectionsChanged, PrimitiveType.None, -1, -1));
        }

        /// <summary>
        /// Toggle whether points at intersections with the line are inserted.
        /// </summary>
        /// <param name="neckGaugeIndex">Index of neck gauge that is being changed.</param>
        public void ToggleAnchorPoints(int neckGaugeIndex)
        {
            var neckGauge = GetPrimitive<ReferenceNeckGauge>(PrimitiveType.NeckGauge, neckGaugeIndex);
            // The anchors are enabled by creating an array and disabled by setting it to null.
            neckGauge.AnchorPoints = neckGauge.AnchorPointsEnabled ? null : new DoublePoint[neckGauge.WidthLines.Length];
            RefreshAnchorPoints(neckGauge);
            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.Other, PrimitiveType.None, -1, -1));
        }

        public void SetEnforcedWidth(int neckGaugeIndex, double? width)
        {
            if (_neckGaugeInitializer is null)
            {
                throw new InvalidOperationException("Neck gauge initializer was not assigned!");
            }

            if (_pointConverter is null)
            {
                throw new InvalidOperationException("Point converter was not assigned!");
            }

            // Null or non-positive widths are ignored. A null width compares false here, so null
            // passes through and enables equalization without an enforced width.
            if (width <= 0)
            {
                return;
            }

            var neckGauge = GetPrimitive<ReferenceNeckGauge>(PrimitiveType.NeckGauge, neckGaugeIndex);
            // Setting an enforced width always turns equalization on.
            neckGauge.IsWidthEqualized = true;
            neckGauge.EnforcedWidth = width;
            var line = neckGauge.Line;
            _neckGaugeInitializer.MakeCrossSectionsSameLength(neckGauge.WidthLines, ref line, neckGauge.Rectangle, null, _pointConverter, neckGauge.EnforcedWidth, neckGauge.WidthLinesValidities);
            neckGauge.Move(new[] { line.StartPoint, line.EndPoint });
            RefreshAnchorPoints(neckGauge);
            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.NeckGaugeSectionsChanged, PrimitiveType.None, -1, -1));
        }

        /// <summary>
        /// Reinit all neck gauges reference data. Typically should be used after loading.
        /// </summary>
        public void ReinitAllGauges()
        {
            // Each gauge is reinitialized without raising its own event, and a single notification
            // covers them all.
            var gauges = ReferenceData.AllPrimitives.OfType<ReferenceNeckGauge>();
            gauges.ForEach(gauge =>
            {
                Reinit(gauge);
            });
            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.NeckGaugeSectionsChanged, PrimitiveType.None, -1, -1));
        }

        /// <summary>
        /// Rebuilds the derived state of a gauge after its geometry changed: clamps the rectangle,
        /// rebuilds or keeps the width lines, re-detects edges, equalizes, re-detects the jaws and
        /// refreshes the anchor points. With recreateCrossSections false the existing width lines
        /// and their fixed flags are kept, so manually placed lines survive a resize. A
        /// numCrossSections of 0 keeps the current number of width lines.
        /// </summary>
        internal void Reinit(ReferenceNeckGauge neckGauge, bool recreateCrossSections = true, int numCrossSections = 0)
        {
            if (_neckGaugeInitializer is null)
            {
                throw new InvalidOperationException("Neck gauge initializer was not assigned!");
            }

            if (_pointConverter is null)
            {
                throw new InvalidOperationException("Point converter was not assigned!");
            }

            // Constraints run first so that the cross sections and edge detection below use the
            // clamped rectangle and line, not the requested ones.
            EnforceConstraints(neckGauge);

            if (numCrossSections == 0)
            {
                numCrossSections = neckGauge.WidthLines.Length;
            }

            var widthLines = recreateCrossSections ?
                _neckGaugeInitializer.CreateCrossSections(neckGauge.Line, neckGauge.Rectangle, numCrossSections) : neckGauge.WidthLines;
            // Recreated lines all start unfixed; kept lines keep their flags, so detection does
            // not move lines the operator placed by hand.
            var widthFixedFlags = recreateCrossSections ? Enumerable.Repeat(false, widthLines.Length).ToArray() : neckGauge.WidthFixedFlags;
            _neckGaugeInitializer.DetectEdges(neckGauge.Line, neckGauge.Rectangle, widthLines, widthFixedFlags, out var widthLinesValidities, true);
            // Equalizing may shift the main line, so it runs after edge detection and before the
            // jaws rectangle is aligned to the main rectangle center.
            if (neckGauge.IsWidthEqualized)
            {
                var line = neckGauge.Line;
                _neckGaugeInitializer.MakeCrossSectionsSameLength(widthLines, ref line, neckGauge.Rectangle, null, _pointConverter, neckGauge.EnforcedWidth, widthLinesValidities);
                neckGauge.Move(new[] { line.StartPoint, line.EndPoint });
            }

            if (neckGauge.JawsEnabled)
            {
                // The jaws rectangle follows the main rectangle only along the line direction; its
                // offset across the line and its size are kept. For a horizontal line with main
                // center X 200 and jaws center (150, 40), the jaws center becomes (200, 40).
                if (neckGauge.LineIsHorizontal)
                {
                    neckGauge.JawsRectangle = new DoubleRectangle(new DoublePoint(neckGauge.Rectangle.Center.X, neckGauge.JawsRectangle.Center.Y), neckGauge.JawsRectangle.Width, neckGauge.JawsRectangle.Height, 0);
                }
                else
                {
                    neckGauge.JawsRectangle = new DoubleRectangle(new DoublePoint(neckGauge.JawsRectangle.Center.X, neckGauge.Rectangle.Center.Y), neckGauge.JawsRectangle.Width, neckGauge.JawsRectangle.Height, 0);
                }

                var jawsLines = recreateCrossSections ? _neckGaugeInitializer.CreateCrossSections(neckGauge.JawsLine, neckGauge.JawsRectangle, 1) : neckGauge.JawsLines;
                // Jaw lines are always re-detected as unfixed, even when the existing jaw lines
                // are reused.
                var jawsFixedFlags = Enumerable.Repeat(false, jawsLines.Length).ToArray();
                _neckGaugeInitializer.DetectEdges(neckGauge.JawsLine, neckGauge.JawsRectangle, jawsLines, jawsFixedFlags, out var jawsLineValidities, false);

                neckGauge.JawsLines = jawsLines;
                neckGauge.JawsLinesValidities = jawsLineValidities;
            }

            // The new arrays are stored only at the end, so the width lines, fixed flags and
            // validities are replaced together and keep the same length. Any selected width line
            // is cleared because its index may no longer exist.
            neckGauge.WidthLines = widthLines;
            neckGauge.WidthFixedFlags = widthFixedFlags;
            neckGauge.WidthLinesValidities = widthLinesValidities;
            neckGauge.SelectedWidthLineId = -1;
            RefreshAnchorPoints(neckGauge);
        }


        /// <summary>
        /// Clamps the main rectangle to at least MinimumSize and, when an effective area is set, to
        /// strictly inside it. The size is fixed before the position because the offsets depend on
        /// the final width and height. With an area width of 640 and a rectangle spanning X
        /// 600..700, the width check passes (100 &lt; 640) and the right-edge check shifts it by
        /// 640 - 700 - 1 = -61, to 539..639.
        /// </summary>
        private void EnforceConstraints(ReferenceNeckGauge neckGauge)
        {
            if (neckGauge.Rectangle.Width < _neckGaugeInitializer.MinimumSize)
            {
                ForceRectangleWidth(neckGauge, _neckGaugeInitializer.MinimumSize);
            }

            if (neckGauge.Rectangle.Height < _neckGaugeInitializer.MinimumSize)
            {
                ForceRectangleHeight(neckGauge, _neckGaugeInitializer.MinimumSize);
            }

            // An empty effective area means no upper bound is known, so only the minimum size is
            // enforced.
            if (_neckGaugeInitializer.EffectiveArea.IsEmpty)
            {
                return;
            }

            // The size is capped at one less than the area, so a rectangle that fits after the
            // offset below still satisfies BottomRight < area.
            if (neckGauge.Rectangle.Width >= _neckGaugeInitializer.EffectiveArea.Width)
            {
                ForceRectangleWidth(neckGauge, _neckGaugeInitializer.EffectiveArea.Width - 1);
            }

            if (neckGauge.Rectangle.Height >= _neckGaugeInitializer.EffectiveArea.Height)
            {
                ForceRectangleHeight(neckGauge, _neckGaugeInitializer.EffectiveArea.Height - 1);
            }

            if (neckGauge.Rectangle.TopLeft.X < 0)
            {
                OffsetPosition(neckGauge, -neckGauge.Rectangle.TopLeft.X, 0);
            }

            if (neckGauge.Rectangle.TopLeft.Y < 0)
            {
                OffsetPosition(neckGauge, 0, -neckGauge.Rectangle.TopLeft.Y);

            }

            if (neckGauge.Rectangle.BottomRight.X >= _neckGaugeInitializer.EffectiveArea.Width)
            {
                OffsetPosition(neckGauge, _neckGaugeInitializer.EffectiveArea.Width - neckGauge.Rectangle.BottomRight.X - 1, 0);
            }

            if (neckGauge.Rectangle.BottomRight.Y >= _neckGaugeInitializer.EffectiveArea.Height)
            {
                OffsetPosition(neckGauge, 0, _neckGaugeInitializer.EffectiveArea.Height - neckGauge.Rectangle.BottomRight.Y - 1);
            }
        }


        /// <summary>
        /// The line is resized together with the rectangle only when it runs along the width; a
        /// vertical line keeps its length here. Each end keeps its own Y.
        /// </summary>
        private void ForceRectangleWidth(ReferenceNeckGauge neckGauge, double width)
        {
            if (neckGauge.LineIsHorizontal)
            {
                neckGauge.Move(new[] { new DoublePoint(neckGauge.Rectangle.Center.X - width * 0.5, neckGauge.Line.StartPoint.Y), new DoublePoint(neckGauge.Rectangle.Center.X + width * 0.5, neckGauge.Line.EndPoint.Y) });
            }

            neckGauge.Rectangle = new DoubleRectangle(neckGauge.Rectangle.Center, width, neckGauge.Rectangle.Height, 0);
        }

        /// <summary>
        /// This mirrors ForceRectangleWidth: only a vertical line is stretched to the new height.
        /// </summary>
        private void ForceRectangleHeight(ReferenceNeckGauge neckGauge, double height)
        {
            if (!neckGauge.LineIsHorizontal)
            {
                neckGauge.Move(new[] { new DoublePoint(neckGauge.Line.StartPoint.X, neckGauge.Rectangle.Center.Y - height * 0.5), new DoublePoint(neckGauge.Line.EndPoint.X, neckGauge.Rectangle.Center.Y + height * 0.5) });
            }

            neckGauge.Rectangle = new DoubleRectangle(neckGauge.Rectangle.Center, neckGauge.Rectangle.Width, height, 0);
        }

        /// <summary>
        /// The line and the rectangle are shifted by the same offset so they stay aligned.
        /// </summary>
        private void OffsetPosition(ReferenceNeckGauge neckGauge, double xOffset, double yOffset)
        {
            neckGauge.Move(new[] {
                    new DoublePoint(neckGauge.Line.StartPoint.X + xOffset, neckGauge.Line.StartPoint.Y + yOffset),
                    new DoublePoint(neckGauge.Line.EndPoint.X + xOffset, neckGauge.Line.EndPoint.Y + yOffset) });
            neckGauge.Rectangle = new DoubleRectangle(new DoublePoint(neckGauge.Rectangle.Center.X + xOffset, neckGauge.Rectangle.Center.Y + yOffset), neckGauge.Rectangle.Width, neckGauge.Rectangle.Height, 0);
        }

        /// <summary>
        /// The array is resized when the number of width lines changed, for example after Cut, so
        /// each width line has one anchor at its intersection with the main line.
        /// </summary>
        private void RefreshAnchorPoints(ReferenceNeckGauge neckGauge)
        {
            if (!neckGauge.AnchorPointsEnabled)
            {
                return;
            }

            if (neckGauge.AnchorPoints.Length != neckGauge.WidthLines.Length)
            {
                neckGauge.AnchorPoints = new DoublePoint[neckGauge.WidthLines.Length];
            }

            for (var i = 0; i < neckGauge.AnchorPoints.Length; i++)
            {
                neckGauge.AnchorPoints[i] = neckGauge.Line.Intersect2D(neckGauge.WidthLines[i]);
            }
        }
    }
}
