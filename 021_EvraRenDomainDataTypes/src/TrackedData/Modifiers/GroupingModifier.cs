/*
 * Turns detected markers and loose point probes in the reference data into larger primitives: line
 * probes, point groups, or a polygonal area with grid points. DetectMarkers builds probes from a
 * marker detector, pairing points into lines when auto-pairing is on. PairProbes,
 * GroupProbesToPointGroup and GroupProbesToArea remove existing point probes by index and add the
 * combined primitive, putting the probes back if the add is refused. Each method wraps its edits
 * in SetComplexOperationInProgress(true) and resets the flag on the exits shown, and all of them
 * rely on point-probe indices matching the order of AllPrimitives.
 */
using System;
using System.Linq;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Domain.DataTypes.TrackedData.Modifiers
{
    /// <summary>
    /// Edits the shared reference data by removing point probes and adding the primitives built
    /// from them.
    /// </summary>
    public class GroupingModifier : ReferenceDataModifierBase
    {
        /// <summary>
        /// May be null; only DetectMarkers needs it and checks it before use.
        /// </summary>
        private readonly IMarkerDetector _markerDetector;

        /// <summary>
        /// Passed through to the detector so detected positions arrive already converted.
        /// </summary>
        private readonly IPxToMmPointConverter _pointConverter;

        /// <summary>
        /// Builds and reshapes the area outline and grid in GroupProbesToArea.
        /// </summary>
        private readonly PolygonalAreaModifier _polygonalAreaModifier;


        internal GroupingModifier(IReferenceTrackedData referenceData, IMarkerDetector markerDetector, IPxToMmPointConverter pointConverter, PolygonalAreaModifier polygonalAreaModifier) : base(referenceData)
        {
            _markerDetector = markerDetector;
            _pointConverter = pointConverter;
            _polygonalAreaModifier = polygonalAreaModifier;
        }


        public int DetectMarkers()
        {
            // Checked before the complex-operation flag is set, so throwing here leaves the flag
            // untouched.
            if (_markerDetector == null)
                throw new InvalidOperationException("Marker detector was not assigned!");

            ReferenceData.SetComplexOperationInProgress(true);

            var detectionSettings = SettingsLocator.Instance.GetSettings<ComputationSettings>().MarkerDetectionParameters;

            // The out ids run parallel to the detected points by index; idsList is a mutable copy
            // so used ids can be dropped.
            var detected = _markerDetector.Detect(out var ids, _pointConverter).ToList();
            var idsList = ids.ToList();
            int count = 0;

            if (detectionSettings.AutoPair != AutoPairingType.Off)
            {
                var rnd = new Random();
                // Each pass removes two points, so an odd count leaves one point for the
                // point-probe loop below.
                while (detected.Count >= 2)
                {
                    var firstPt = detected[0];
                    var secondPt = DoublePoint.Invalid;
                    if (detectionSettings.AutoPair != AutoPairingType.Random)
                    {
                        // Index 0 holds a point at distance zero (firstPt itself or one at the
                        // same spot), which is why Shortest takes index 1.
                        var orderByLength = detected.OrderBy(item => item.DistanceTo(firstPt)).ToArray();
                        switch (detectionSettings.AutoPair)
                        {
                            case AutoPairingType.Shortest:
                                secondPt = orderByLength[1];
                                break;
                            case AutoPairingType.Optimal:
                                // Takes the middle of the sorted list; with 5 points this is index
                                // 2.
                                secondPt = orderByLength[orderByLength.Length / 2];
                                break;
                            case AutoPairingType.Longest:
                                secondPt = orderByLength[orderByLength.Length - 1];
                                break;
                        }
                    }
                    else
                    {
                        // Random.Next excludes its upper bound, so the pick is any point except
                        // firstPt at index 0.
                        secondPt = detected[rnd.Next(1, detected.Count)];
                    }

                    // If the data refuses the line, pairing stops and every remaining point falls
                    // through to become a point probe.
                    if (!ReferenceData.AddPrimitive(ReferencePrimitiveBase.Create(PrimitiveType.LineProbe, new[] {firstPt, secondPt})))
                        break;

                    var id1 = detected.IndexOf(firstPt);
                    var id2 = detected.IndexOf(secondPt);
                    // The label is only applied when both points still have a matching id; -1
                    // addresses the line just added.
                    if (id1 < idsList.Count && id2 < idsList.Count)
                    {
                        var left = idsList[id1];
                        var right = idsList[id2];
                        ReferenceData.RenamePrimitive(PrimitiveType.LineProbe, -1, left + "-" + right);
                        // Dropping the used ids alongside the two points below keeps the id list
                        // and point list aligned for later passes.
                        idsList.Remove(left);
                        idsList.Remove(right);
                    }

                    ++count;
                    detected.Remove(firstPt);
                    detected.Remove(secondPt);
                }
            }

            for (int i = 0; i < detected.Count; ++i)
            {
                if (!ReferenceData.AddPrimitive(ReferencePrimitiveBase.Create(PrimitiveType.PointProbe, new[] {detected[i]})))
                {
                    ReferenceData.SetComplexOperationInProgress(false);
                    // Returns the number of markers placed before the failure: two per line plus i
                    // point probes.
                    return i + count * 2;
                }
                if (i < idsList.Count)
                    ReferenceData.RenamePrimitive(PrimitiveType.PointProbe, -1, idsList[i]);
            }

            ReferenceData.SetComplexOperationInProgress(false);
            // Example: 5 detected points with pairing on give 2 lines and 1 point probe, returning
            // 1 + 2*2 = 5.
            return detected.Count + count * 2;
        }


        /// <summary>
        /// Both ids are indices into the point probes in AllPrimitives order; equal or out-of-range
        /// indices return false without changes.
        /// </summary>
        public bool PairProbes(int idStart, int idEnd)
        {
            var allProbes = ReferenceData.AllPrimitives.OfType<ReferencePointProbe>().ToArray();
            if (idStart == idEnd || idStart >= allProbes.Length || idEnd >= allProbes.Length)
                return false;

            var probe1 = allProbes[idStart];
            var probe2 = allProbes[idEnd];
            if (!probe1.Position.IsValid || !probe2.Position.IsValid)
                return false;

            // The larger index is removed first so the smaller one still refers to the same probe;
            // for ids 2 and 5, probe 5 goes before probe 2.
            int id1 = idStart > idEnd ? idStart : idEnd;
            int id2 = idStart > idEnd ? idEnd : idStart;

            var line = (ReferenceLineProbe)ReferencePrimitiveBase.Create(PrimitiveType.LineProbe, new[] {probe1.Position, probe2.Position});
            // Decorator probes carry no estimate to copy; other probes must hold exactly one, or
            // Single throws.
            if (!probe1.IsDecorator)
                line.SetEstimate(0, probe1.Estimates.Single());
            if (!probe2.IsDecorator)
                line.SetEstimate(1, probe2.Estimates.Single());
            ReferenceData.SetComplexOperationInProgress(true);
            ReferenceData.RemovePrimitive(PrimitiveType.PointProbe, id1);
            ReferenceData.RemovePrimitive(PrimitiveType.PointProbe, id2);
            if (!ReferenceData.AddPrimitive(line))
            {
                // Puts the two removed probes back when the line is refused, so the call changes
                // nothing but the probes' place.
                ReferenceData.AddPrimitive(probe1);
                ReferenceData.AddPrimitive(probe2);
                ReferenceData.SetComplexOperationInProgress(false);
                return false;
            }
            ReferenceData.SetComplexOperationInProgress(false);

            return true;
        }


        public bool GroupProbesToPointGroup()
        {
            var allProbes = ReferenceData.AllPrimitives.OfType<ReferencePointProbe>().ToList();
            // Decorator probes are left in place; at least three plain probes are needed for a
            // group.
            var probesToGroup = allProbes.Where(item => !item.IsDecorator).ToArray();
            if (probesToGroup.Length < 3)
                return false;

            ReferenceData.SetComplexOperationInProgress(true);

            var pts = new System.Collections.Generic.List<DoublePoint>(probesToGroup.Length);
            foreach (var probe in probesToGroup)
            {
                // Removing each probe from the local list too keeps its indices equal to those in
                // the data; with [decorator, B, C, D], B is removed at 1, then C is at 1, then D
                // at 1.
                int id = allProbes.IndexOf(probe);
                allProbes.RemoveAt(id);
                ReferenceData.RemovePrimitive(PrimitiveType.PointProbe, id);
                pts.Add(probe.Position);
            }
            var probeGrp = (ReferencePointGroup)ReferencePrimitiveBase.Create(PrimitiveType.PointGroup, pts.ToArray());
            for (int i = 0; i < pts.Count; ++i)
            {
                // Estimates are copied by position; a probe without any leaves that group point's
                // estimate unset.
                if (probesToGroup[i].Estimates.Count > 0) probeGrp.SetEstimate(i, probesToGroup[i].Estimates[0]);
            }
            if (!ReferenceData.AddPrimitive(probeGrp))
            {
                // Restores the grouped probes after a refused add.
                foreach (var probe in probesToGroup)
                    ReferenceData.AddPrimitive(probe);
                ReferenceData.SetComplexOperationInProgress(false);
                return false;
            }

            ReferenceData.SetComplexOperationInProgress(false);
            return true;
        }


        public bool GroupProbesToArea(PrimitiveType areaType)
        {
            var allProbes = ReferenceData.AllPrimitives.OfType<ReferencePointProbe>().ToList();
            var probesToGroup = allProbes.Where(item => !item.IsDecorator).ToArray();
            var currentArea = ReferenceData.FindPrimitiveByTypeIndex(areaType, -1) as ReferencePolygonalArea;
            // With fewer than three probes the call still goes on when a user-defined area already
            // has grid points, so the new probes extend that grid.
            if (probesToGroup.Length < 3)
            {
                if (currentArea == null || !currentArea.UserDefinedGridPoints || currentArea.LocalGridPoints.Length == 0)
                    return false;
            }

            // A new area is created only when no user-defined area exists; otherwise the current
            // one is extended.
            var newArea = currentArea != null && currentArea.UserDefinedGridPoints ? null : (ReferencePolygonalArea)ReferencePrimitiveBase.Create(areaType, Array.Empty<DoublePoint>());
            // Estimates are needed for a new grid area or any existing user-defined area, and
            // Single requires exactly one per probe.
            var estimates = newArea == null || newArea is ReferenceGridArea ? probesToGroup.Select(item => item.Estimates.Single()).ToArray() : null;

            ReferenceData.SetComplexOperationInProgress(true);

            // The box starts inverted, so with no probes it takes its extent only from existing
            // grid points or polygon vertices.
            double minX = double.MaxValue;
            double maxX = double.MinValue;
            double minY = double.MaxValue;
            double maxY = double.MinValue;
            foreach (var probe in probesToGroup)
            {
                int id = allProbes.IndexOf(probe);
                allProbes.RemoveAt(id);
                ReferenceData.RemovePrimitive(PrimitiveType.PointProbe, id);

                // Example: probes at (1,2), (4,6) and (3,0) give the box (1,0) to (4,6).
                minX = Math.Min(minX, probe.Position.X);
                maxX = Math.Max(maxX, probe.Position.X);
                minY = Math.Min(minY, probe.Position.Y);
                maxY = Math.Max(maxY, probe.Position.Y);
            }

            // An area whose grid points are not user-defined is discarded and rebuilt from the
            // probes.
            if (currentArea != null && !currentArea.UserDefinedGridPoints)
            {
                ReferenceData.RemovePrimitive(areaType, -1);
                currentArea = null;
            }

            if (currentArea == null)
            {
                currentArea = newArea;
                currentArea.UserDefinedGridPoints = true;
                if (currentArea is ReferenceGridArea gridArea)
                {
                    // Every grouped probe must hold exactly one estimate, or Single throws above.
                    gridArea.SetOrAppendGridPointEstimates(
                        estimates
                    );
                }

                ReferenceData.AddPrimitive(currentArea);
                // The outline is the bounding rectangle of the probes, listed from (minX,minY)
                // through (maxX,minY) and (maxX,maxY) to (minX,maxY).
                _polygonalAreaModifier.AddPolygonComponent(areaType, false, new[]
                {
                    new DoublePoint(minX, minY),
                    new DoublePoint(maxX, minY),
                    new DoublePoint(maxX, maxY),
                    new DoublePoint(minX, maxY)
                });
                _polygonalAreaModifier.RefreshGrid(currentArea, probesToGroup.Select(p => p.Position).ToArray(), false);
            }
            else
            {
                // With no outline yet, the box is widened to cover the existing grid points before
                // the rectangle is added.
                if (currentArea.LocalIncludedPolygons.Count == 0)
                {
                    foreach (var gp in currentArea.LocalGridPoints)
                    {
                        minX = Math.Min(minX, gp.X);
                        maxX = Math.Max(maxX, gp.X);
                        minY = Math.Min(minY, gp.Y);
                        maxY = Math.Max(maxY, gp.Y);
                    }
                 
                    _polygonalAreaModifier.AddPolygonComponent(areaType, false, new[]
                    {
                        new DoublePoint(minX, minY),
                        new DoublePoint(maxX, minY),
                        new DoublePoint(maxX, maxY),
                        new DoublePoint(minX, maxY)
                    });
                }
                else
                {
                    // Only the first included polygon is reshaped: the box is widened to cover its
                    // vertices, then its first four vertices are set to the box corners in the
                    // same order as a new outline.
                    var polygon = currentArea.LocalIncludedPolygons.First();
                    foreach (var v in polygon.Vertices)
                    {
                        minX = Math.Min(minX, v.X);
                        maxX = Math.Max(maxX, v.X);
                        minY = Math.Min(minY, v.Y);
                        maxY = Math.Max(maxY, v.Y);
                    }
                    var pt = polygon.Vertices[0];
                    // A vertex is moved only when it differs from its target corner.
                    if (Math.Abs(pt.X - minX) > double.Epsilon || Math.Abs(pt.Y - minY) > double.Epsilon)
                        _polygonalAreaModifier.MoveVertex(areaType, 0, 0, new DoublePoint(minX, minY));
                    var pt2 = polygon.Vertices[1];
                    if (Math.Abs(pt2.X - maxX) > double.Epsilon || Math.Abs(pt2.Y - minY) > double.Epsilon)
                        _polygonalAreaModifier.MoveVertex(areaType, 0, 1, new DoublePoint(maxX, minY));
                    var pt3 = polygon.Vertices[2];
                    if (Math.Abs(pt3.X - maxX) > double.Epsilon || Math.Abs(pt3.Y - maxY) > double.Epsilon)
                        _polygonalAreaModifier.MoveVertex(areaType, 0, 2, new DoublePoint(maxX, maxY));

                    if (polygon.Vertices.Count < 4)
                        _polygonalAreaModifier.AddVertex(areaType, 0, new DoublePoint(minX, maxY));
                    else
                    {
                        var pt4 = polygon.Vertices[3];
                        if (Math.Abs(pt4.X - minX) > double.Epsilon || Math.Abs(pt4.Y - maxY) > double.Epsilon)
                            _polygonalAreaModifier.MoveVertex(areaType, 0, 3, new DoublePoint(minX, maxY));
                    }
                    // Vertex count is re-read on each pass; extra vertices are removed from the
                    // end until four remain.
                    while (polygon.Vertices.Count > 4)
                        _polygonalAreaModifier.RemoveVertex(areaType, 0, -1);
                }


                var pointsAll = probesToGroup.Select(p => p.Position).ToArray();
                if (currentArea is ReferenceGridArea grid)
                    grid.SetOrAppendGridPointEstimates(estimates);
                // The grid is rebuilt from the existing grid points followed by the new probe
                // positions.
                _polygonalAreaModifier.RefreshGrid(currentArea, currentArea.LocalGridPoints.Concat(pointsAll).ToArray(), false);
            }

            ReferenceData.SetComplexOperationInProgress(false);
            return true;
        }
    }
}
