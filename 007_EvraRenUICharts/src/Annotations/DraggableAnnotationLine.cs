/*
 * Wraps an OxyPlot LineAnnotation as a red line of thickness 2 whose stroke thickness also encodes
 * visibility; subclasses supply Position and call UpdateText and OnPositionChanged. A left press
 * thickens the line by 2 while dragging is enabled and the line is visible, and mouse up thins it
 * again, each followed by a redraw.
 */
using System;
using OxyPlot;
using OxyPlot.Annotations;

namespace EvraRen.UI.Charts.Annotations
{
    public abstract class DraggableAnnotationLine : IDraggableAnnotationLine, IChartAnnotation
    {
        private const int LineThickness = 2;
        private const int Highlighting = 2;
        /// <summary>
        /// Shared with subclasses, which move the line and read its state through it.
        /// </summary>
        protected readonly LineAnnotation LineAnnotation;

        protected DraggableAnnotationLine(LineAnnotation annotation)
        {
            LineAnnotation = annotation;
            IsDraggingEnabled = true;
            ShowText = true;
            LineAnnotation.StrokeThickness = LineThickness;
            LineAnnotation.Color = OxyColors.Red;

            LineAnnotation.MouseDown += (s, e) =>
            {
                if (IsDraggingEnabled && Visible && e.ChangedButton == OxyMouseButton.Left)
                {
                    // Highlight: thickness 2 becomes 4 while the button is held.
                    LineAnnotation.StrokeThickness += Highlighting;
                    LineAnnotation.PlotModel.InvalidatePlot(false);
                    e.Handled = true;
                }
            };

            LineAnnotation.MouseUp += (s, e) =>
            {
                // Runs for any button and regardless of IsDraggingEnabled.
                LineAnnotation.StrokeThickness -= Highlighting;
                LineAnnotation.PlotModel.InvalidatePlot(false);
                e.Handled = true;
            };
        }

        public abstract double Position { get; set; }

        public Annotation Annotation
        {
            get { return LineAnnotation; }
        }

        public bool ShowText { get; set; }

        public bool IsDraggingEnabled { get; set; }

        public bool Visible
        {
            // Derived rather than stored: any positive thickness, including the highlighted 4,
            // counts as visible.
            get { return LineAnnotation.StrokeThickness > 0; }
            set
            {
                // Skips the text update and redraw when the thickness already equals the target (2
                // for true, 0 for false); a highlighted line at 4 set to true is reset to 2.
                if (Math.Abs(LineAnnotation.StrokeThickness - (value ? LineThickness : 0)) < double.Epsilon)
                {
                    return;
                }

                LineAnnotation.StrokeThickness = value ? LineThickness : 0;
                // The label is refreshed because UpdateText clears it for an invisible line.
                UpdateText(Position);
                LineAnnotation.PlotModel.InvalidatePlot(false);
            }
        }

        public event EventHandler PositionChanged;

        protected void UpdateText(double position)
        {
            if (ShowText && Visible)
            {
                // Three decimals, e.g. 1.23456 shows as "1.235"; a null text removes the label.
                LineAnnotation.Text = $"{position:0.000}";
            }
            else
            {
                LineAnnotation.Text = null;
            }
        }

        protected void OnPositionChanged()
        {
            PositionChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
