/*
 * Wraps one OxyPlot axis behind IAxis and puts it into the given plot model on construction. Most
 * properties read and write straight through to the current axis, so changes take effect on the
 * plot at once. OxyPlot axis change notifications are re-raised from the wrapper through an
 * internal event, with the wrapper as sender. SetAxisType swaps in a new axis object of another
 * kind, copies part of the old settings and moves the plot model and the relay handler over to it,
 * so callers keep one wrapper across type changes.
 */
using System;
using OxyPlot;
using OxyPlot.Axes;
using EvraRen.Utilities;

namespace EvraRen.UI.Charts.Common
{
    /// <summary>
    /// Implementaiton of IAxis interface with OxyPlot-specific Axis. 
    /// </summary>
    public class AxisWrapper : IAxis
    {
        /// <summary>
        /// Kept so SetAxisType can remove the old axis from this model and add its replacement.
        /// </summary>
        private readonly PlotModel _plotModel;

        public AxisWrapper(Axis axis, PlotModel plotModel)
        {
            AssociatedAxis = axis ?? throw new ArgumentNullException("axis");
            _plotModel = plotModel ?? throw new ArgumentNullException("plotModel");
            // The relay is attached before the axis joins the plot, so no change notification from
            // the model is missed.
            axis.AxisChanged += OnAxisChanged;
            _plotModel.Axes.Add(axis);
        }

        /// <summary>
        /// Private setter because SetAxisType replaces the axis object; code that stored an earlier
        /// value of this property holds a detached axis after a type change.
        /// </summary>
        internal Axis AssociatedAxis { get; private set; }

        /// <summary>
        /// Raised with the wrapper as sender rather than the OxyPlot axis, so subscribers stay
        /// attached to the wrapper when SetAxisType replaces the axis.
        /// </summary>
        internal event EventHandler<AxisChangedEventArgs> AxisChanged;

        public string Title
        {
            get { return AssociatedAxis.Title; }
            set { AssociatedAxis.Title = value; }
        }

        public string Key
        {
            get { return AssociatedAxis.Key; }
            set { AssociatedAxis.Key = value; }
        }

        /// <summary>
        /// Read-only: OxyPlot computes the actual range when it updates the plot, so it can differ
        /// from Minimum, which may be unset.
        /// </summary>
        public double ActualMinimum
        {
            get { return AssociatedAxis.ActualMinimum; }
        }

        public double ActualMaximum
        {
            get { return AssociatedAxis.ActualMaximum; }
        }

        public double AbsoluteMinimum
        {
            get { return AssociatedAxis.AbsoluteMinimum; }
            set { AssociatedAxis.AbsoluteMinimum = value; }
        }

        public double AbsoluteMaximum
        {
            get { return AssociatedAxis.AbsoluteMaximum; }
            set { AssociatedAxis.AbsoluteMaximum = value; }
        }

        public double Minimum
        {
            get { return AssociatedAxis.Minimum; }
            set { AssociatedAxis.Minimum = value; }
        }

        public double Maximum
        {
            get { return AssociatedAxis.Maximum; }
            set { AssociatedAxis.Maximum = value; }
        }

        public double MajorStep
        {
            get { return AssociatedAxis.MajorStep; }
            set { AssociatedAxis.MajorStep = value; }
        }

        public double MinorStep
        {
            get { return AssociatedAxis.MinorStep; }
            set { AssociatedAxis.MinorStep = value; }
        }

        public string StringFormat
        {
            get { return AssociatedAxis.StringFormat; }
            set { AssociatedAxis.StringFormat = value; }
        }

        public bool UseSuperExponentialFormat
        {
            get { return AssociatedAxis.UseSuperExponentialFormat; }
            set { AssociatedAxis.UseSuperExponentialFormat = value; }
        }

        /// <summary>
        /// Minimum range of a linear axis. Zooming will not make the range smaller than this value.
        /// </summary>
        /// <remarks>Setting this will apply it to the representative OxyPlot axis</remarks>
        public double MinimumRange
        {
            get { return AssociatedAxis.MinimumRange; }
            set { AssociatedAxis.MinimumRange = value; }
        }

        /// <summary>
        /// Builds a new axis of the requested kind, because an existing OxyPlot axis cannot change
        /// its kind; any other enum value throws ChartException before the plot is touched.
        /// </summary>
        public void SetAxisType(AxisType type)
        {
            // For now OxyPlot does not allow to change the axis type so we need to create an new one
            Axis newAxis;

            switch (type) {
                case AxisType.Linear:
                    newAxis = new LinearAxis();
                    break;

                case AxisType.Logarithmic:
                    newAxis = new LogarithmicAxis();
                    break;

                case AxisType.Category:
                    newAxis = new CategoryAxis();
                    break;

                default:
                    throw new ChartException("Axis type " + type + " is not implemented.");
            }

            // Only these ten settings carry over; others such as Key, Minimum, Maximum,
            // AbsoluteMinimum, AbsoluteMaximum and MinimumRange start from the new axis's
            // defaults.
            newAxis.Title = AssociatedAxis.Title;
            newAxis.Position = AssociatedAxis.Position;
            newAxis.MajorGridlineStyle = AssociatedAxis.MajorGridlineStyle;
            newAxis.ClipTitle = AssociatedAxis.ClipTitle;
            newAxis.MajorStep = AssociatedAxis.MajorStep;
            newAxis.MinorStep = AssociatedAxis.MinorStep;
            newAxis.IsZoomEnabled = AssociatedAxis.IsZoomEnabled;
            newAxis.IsPanEnabled = AssociatedAxis.IsPanEnabled;
            newAxis.UseSuperExponentialFormat = AssociatedAxis.UseSuperExponentialFormat;
            newAxis.StringFormat = AssociatedAxis.StringFormat;

            // The new axis feeds the same relay, so AxisChanged subscribers keep receiving
            // changes.
            newAxis.AxisChanged += OnAxisChanged;

            // The old axis is removed before the new one is added, so the model holds one axis for
            // this wrapper; the replacement goes to the end of the Axes collection.
            _plotModel.Axes.Remove(AssociatedAxis);
            _plotModel.Axes.Add(newAxis);

            AssociatedAxis.AxisChanged -= AxisChanged;
            AssociatedAxis = newAxis;
        }

        /// <summary>
        /// Labels are appended after any existing ones rather than replacing them, and the axis
        /// must already be a category axis, for example after SetAxisType(AxisType.Category).
        /// </summary>
        public void AddAxisLabels(string[] labels)
        {
            if (labels == null) {
                throw new ArgumentNullException("labels");
            }

            Axis axis = AssociatedAxis;
            var catAxis = axis as CategoryAxis;
            if (catAxis == null) {
                throw new ChartException("Axis type must be AxisType.Category for labels settings");
            }

            labels.ForEach(item => catAxis.Labels.Add(item));
        }

        /// <summary>
        /// Zoom and pan are switched together; there is no way to set them separately here.
        /// </summary>
        public void EnableInteractivity(bool enabled)
        {
            AssociatedAxis.IsZoomEnabled = enabled;
            AssociatedAxis.IsPanEnabled = enabled;
        }

        /// <summary>
        /// Forwards OxyPlot's event arguments unchanged, replacing only the sender.
        /// </summary>
        private void OnAxisChanged(object sender, AxisChangedEventArgs e)
        {
            AxisChanged?.Invoke(this, e);
        }
    }
}
