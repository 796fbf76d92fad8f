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
    /// Same interaction as ResultingAreaOverlay, but paths are built from and stored against the
    /// thermal grid area instead of the grid area.
    /// </summary>
    public sealed class ResultingThermalAreaOverlay : ResultingAreaOverlayBase
    {
        /// <summary>
        ///  Constructor sets up handlers for the embedded element events.
        /// </summary>
        /// <param name="glCanvas"></param>
        public ResultingThermalAreaOverlay(OpenGLCanvas2DLib.OpenGLCanvas2D glCanvas)
            :base(glCanvas)
        {
            // The handlers drive one state machine through RefDataPx.EnteringPrimitive: press
            // starts a line, moves stretch it, release or a second press away from the start
            // commits it.
            glCanvas.MouseDown += GlCanvas_MouseDown;
            glCanvas.MouseMove += GlCanvas_MouseMove;
            glCanvas.MouseUp += GlCanvas_MouseUp;
        }

        /// <summary>
        ///  Gets the path background image structure.
        /// </summary>
        protected override IPathInfo PathInfo => RefDataPx.GetThermalGridArea();

        /// <summary>
        ///  Determines whether we are adding a point to the pattern.
        /// </summary>
        private bool EnteringNewSection
        {
            get
            {
                // Requiring both conditions stops stale EnteringPrimitive state from reacting when
                // another primitive type is active.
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
            // No line can be started while the overlay is hidden, non-interactive or has no
            // values.
            if (!InteractivityEnabled || !Visible || !ValuesPresent)
                return;

            if (e.Button != MouseButtons.Left ||
                RefDataPx.ActivePrimitiveType != PrimitiveType.ResultingSingleGridLine)
            {
                return;
            }

            PointF Location = GLCanvas.ConvertScreenToImagePoint(e.Location.X, e.Location.Y);

            // The new line starts with zero length at the press location; only its end follows the
            // mouse afterwards.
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
                        // Clicking back on the start abandons entry by clearing all lines in
                        // SectionsOverlay and clearing EnteringPrimitive.
                        SectionsOverlay.Lines.Clear();
                        RefDataPx.EnteringPrimitive = false;
                        return;
                    }

                    // A second press away from the start commits, allowing click, move, click
                    // entry.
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
            // Only called after Lines.Any() succeeds, as Last() throws on an empty list.
            var reportLine = SectionsOverlay.Lines.Last();

            // generate the section from the point
            var lineToSeed = new DoubleLine((DoublePoint)reportLine.StartMarker.Position, (DoublePoint)reportLine.EndMarker.Position);

            // The label numbering counts reference thermal paths, while geometry comes from the
            // tracked thermal area; a null area counts as 0.
            var actualRef = RefDataPx.GetThermalGridArea();
            var actualTrk = TrackedDataPxOrMm.GetThermalGridArea();
            var actualPath = SimpleSectionGenerator.TransformSectionToPath(
                lineToSeed,
                actualTrk?.GridPoints,
                actualTrk?.Triangles,
                (actualRef?.SelectedPaths?.Count ?? 0).GenerateLabelFromId(),
                SectionSegmentCount);
            // Paths with no non-null point are dropped, but entry still ends.
            if (actualPath.Points.Any(item => item != null))
            {
                RefDataPx.ResultingGridModifier.AddSelectedPath(PrimitiveType, actualPath);
            }

            // Cleared unconditionally so the next press begins a fresh line.
            RefDataPx.EnteringPrimitive = false;
        }
    }
}
