using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.Computation.Geometry;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using OpenGLCanvas2DProps.Components;
using OpenGLCanvas2DProps.HUDs;
using EvraRen.Domain.DataTypes.Settings;


namespace EvraRen.UI.Base.Controls.Overlays
{
    /// <summary>
    ///  Implement GLCanvas functionality for creating a new resulting area.
    /// </summary>
    public sealed class ResultingAreaOverlay : ResultingAreaOverlayBase
    {
        /// <summary>
        ///  Constructor sets up handlers for the embedded element events.
        /// </summary>
        /// <param name="glCanvas"></param>
        public ResultingAreaOverlay(OpenGLCanvas2DLib.OpenGLCanvas2D glCanvas)
            :base(glCanvas)
        {
            // The three handlers form one state machine driven by RefDataPx.EnteringPrimitive: the
            // first left press starts a line, moves stretch it, and a release or second press away
            // from the start commits it.
            glCanvas.MouseDown += GlCanvas_MouseDown;
            glCanvas.MouseMove += GlCanvas_MouseMove;
            glCanvas.MouseUp += GlCanvas_MouseUp;
        }

        /// <summary>
        ///  Gets the path background image structure.
        /// </summary>
        protected override IPathInfo PathInfo => RefDataPx.GetGridArea();

        /// <summary>
        ///  Determines whether we are adding a point to the pattern.
        /// </summary>
        private bool EnteringNewSection
        {
            get
            {
                // Both conditions are needed, so moves and releases are ignored when another
                // primitive type is active even if a previous entry left the flag set.
                return RefDataPx.ActivePrimitiveType == PrimitiveType.ResultingSingleGridLine &&
                       RefDataPx.EnteringPrimitive;
            }
        }

        /// <summary>
        ///  Gets the number of segments that make up a section.
        /// </summary>
        private int SectionSegmentCount
        {
            get { return SettingsLocator.Instance.GetSettings<PresentationSettings>().PostProcessingParameters.SectionSegmentCount; }
        }

        /// <summary>
        ///  Handles the canvas mouse down event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GlCanvas_MouseDown(object sender, MouseEventArgs e)
        {
            // Presses are ignored while the overlay is hidden, non-interactive or has no values,
            // so no line can be started over an empty grid.
            if (!InteractivityEnabled || !Visible || !ValuesPresent)
                return;

            if (e.Button != MouseButtons.Left ||
                RefDataPx.ActivePrimitiveType != PrimitiveType.ResultingSingleGridLine)
            {
                return;
            }

            PointF Location = GLCanvas.ConvertScreenToImagePoint(e.Location.X, e.Location.Y);

            // A press while not entering starts a zero-length line whose start and end share the
            // press location; later moves only change the end.
            if (!RefDataPx.EnteringPrimitive)
            {
                //
                //  Add a new line to the set of visible SectionsOverlay objects
                //
                var newLine = new SimpleLine();

                newLine.StartMarker.Position = Location;
                newLine.EndMarker.Position = Location;
                newLine.StartMarker.Size = NamedMarker.DefaultSize;
                newLine.HideEndpoints = true;
                newLine.LineColor = Color.Black;
                SectionsOverlay.Lines.Add(newLine);

                //
                //  Set flag to indicate we are in the midst of entering
                //  a new geometric primitive starting at the current cursor
                //  location.
                //
                RefDataPx.EnteringPrimitive = true;
            }
            else
            {
                if (SectionsOverlay.Lines.Any())
                {
                    //
                    //  If the mouse has been clicked at the same spot it was clicked to start
                    //  the primitive, remove it
                    //
                    if (SectionsOverlay.Lines.Last().StartMarker.HitTest(Location))
                    {
                        // Clicking back on the start abandons the line; this clears every line in
                        // SectionsOverlay, not just the last one, and clears EnteringPrimitive.
                        SectionsOverlay.Lines.Clear();
                        RefDataPx.EnteringPrimitive = false;
                        return;
                    }

                    // A second press away from the start commits, which supports click, move,
                    // click entry as well as press, drag, release.
                    CommitLastSection();
                }
            }
        }

        /// <summary>
        ///  Handles the canvas mouse move event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GlCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            if (!EnteringNewSection)
                return;

            PointF Location = GLCanvas.ConvertScreenToImagePoint(e.Location.X, e.Location.Y);

            if (SectionsOverlay.Lines.Any())
            {
                //
                //  Update the second vertex of the line
                //
                SectionsOverlay.Lines.Last().EndMarker.Position = Location;
            }

            //  Force update to render the changes just made.
            GLCanvas.RefreshWindow();
        }

        /// <summary>
        ///  Handles the canvas mouse up event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GlCanvas_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left || !EnteringNewSection)
                return;

            if (SectionsOverlay.Lines.Any())
            {
                var line = SectionsOverlay.Lines.Last();

                PointF Location = GLCanvas.ConvertScreenToImagePoint(e.Location.X, e.Location.Y);

                //
                //  If the mouse has been released at the same spot it was clicked to start
                //  the primitive, keep entering it
                //
                if (line.StartMarker.HitTest(Location))
                {
                    return;
                }

                CommitLastSection();
            }
        }

        private void CommitLastSection()
        {
            // Callers check Lines.Any() first, since Last() throws on an empty list.
            var reportLine = SectionsOverlay.Lines.Last();

            // generate the section from the point
            var lineToSeed = new DoubleLine((DoublePoint)reportLine.StartMarker.Position, (DoublePoint)reportLine.EndMarker.Position);

            // The label comes from the reference path count while the points and triangles come
            // from tracked data; with no reference area the count falls back to 0.
            var actualRef = RefDataPx.GetGridArea();
            var actualTrk = TrackedDataPxOrMm.GetGridArea();
            var actualPath = SimpleSectionGenerator.TransformSectionToPath(
                lineToSeed,
                actualTrk?.GridPoints,
                actualTrk?.Triangles,
                (actualRef?.SelectedPaths?.Count ?? 0).GenerateLabelFromId(),
                SectionSegmentCount);
            // A path whose points are all null, for example a line lying outside the tracked mesh,
            // is not stored, though entry still ends below.
            if (actualPath.Points.Any(item => item != null))
            {
                RefDataPx.ResultingGridModifier.AddSelectedPath(PrimitiveType, actualPath);
            }

            // The flag is cleared whether or not a path was stored, so the next press always
            // starts a new line.
            RefDataPx.EnteringPrimitive = false;
        }
    }
}
