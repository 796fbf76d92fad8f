/*
 * A vertical line annotation that follows the mouse. Dragging turns the pointer's screen position
 * into a data X value and stores it as Position. That refreshes the label text and redraws the
 * plot without updating its data.
 */
using OxyPlot.Annotations;

namespace EvraRen.UI.Charts.Annotations
{
    public class DraggableVAnnotationLine : DraggableAnnotationLine
    {
        #region Constructors

        public DraggableVAnnotationLine()
            : base(new LineAnnotation { Type = LineAnnotationType.Vertical })
        {
            LineAnnotation.MouseMove += (s, e) => 
            {
                Position = LineAnnotation.InverseTransform(e.Position).X;

                UpdateText(Position);

                LineAnnotation.PlotModel.InvalidatePlot(false);
                // Marking the move as handled stops later handlers from also processing this drag.
                e.Handled = true;
            };
        }
        #endregion

        #region Public Properties

        public override double Position
        {
            get { return LineAnnotation.X; }
            set
            {
                UpdateText(value);

                LineAnnotation.X = value;
                // The null-conditional lets Position be set before the annotation is added to a
                // plot model.
                LineAnnotation.PlotModel?.InvalidatePlot(false);

                OnPositionChanged();
            }
        }
        #endregion
    }
}
