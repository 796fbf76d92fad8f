using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EvraRen.Presenter.Base.DataTypes;
using EvraRen.UI.Charts.Annotations;
using EvraRen.UI.Charts.Common;
using EvraRen.UI.Charts.Dialogs;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.Utilities;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Legends;
using OxyPlot.Series;
using OxyPlot.WindowsForms;
using ContextMenu = System.Windows.Forms.ContextMenu;
using MenuItem = System.Windows.Forms.MenuItem;

namespace EvraRen.UI.Charts
{
    /// <summary>
    /// Provides general functionality for EvraRen grpahics.
    /// </summary>
    public abstract class Chart : UserControl, IChart, IDisplayedChartImageProvider
    {
        /// <summary>
        /// Also the designer default for NumberOfDecimalPlaces, so both must stay the same.
        /// </summary>
        private const int DefaultNumberOfDecimalPlaces = 4;

        /// <summary>
        /// Contains axis data classes that can be functionally modified prior adding to PlotModel.
        /// </summary>
        /// <remarks>It is recommended to use the wrappers to modify plot model axes. Wrappers are disposable. See <see cref="IAxis"/> for additional information.</remarks>
        protected AxisWrapper XAxis;
        protected AxisWrapper YAxis;
        private bool _useExactNumberOfDecimalPlaces;

        /// <summary>
        /// Bound to mouse enter only while interactivity is enabled.
        /// </summary>
        private IViewCommand<OxyMouseEventArgs> _hoverTrack;
        /// <summary>
        /// Owned by the chart and disposed with it.
        /// </summary>
        internal CustomTrackerManipulator TrackerManipulator;
        protected bool IsInteractivityEnabled;

        /// <summary>
        /// Gets the <see cref="PlotView"/> associated with the chart.
        /// </summary>
        protected readonly PlotView PlotView = new PlotView();

        /// <summary>
        /// Gets the <see cref="PlotModel"/> associated with the chart.
        /// </summary>
        protected readonly PlotModel PlotModel = new PlotModel();

        /// <summary>
        /// Gets or sets the value that determines whether or not panning via the mouse is enabled. Set to <c>true</c> by default.
        /// </summary>
        /// <value><c>True</c> if panning is enabled, <c>false</c> otherwise.</value>
        [DefaultValue(true)]
        public bool IsEnabledVPan { get; set; } = true;
        [DefaultValue(true)]
        public bool IsEnabledHPan { get; set; } = true;

        /// <summary>
        /// Gets or sets the value that determines whether or not zooming via the mouse is enabled. Set to <c>true</c> by default.
        /// </summary>
        /// <value><c>True</c> if zooming is enabled, <c>false</c> otherwise.</value>
        [DefaultValue(true)]
        public bool IsEnabledVZoom { get; set; } = true;
        [DefaultValue(true)]
        public bool IsEnabledHZoom { get; set; } = true;

        /// <summary>
        /// Holds the value even in design mode, where the axes are not updated.
        /// </summary>
        private int _numberOfDecimalPlaces = DefaultNumberOfDecimalPlaces;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Chart"/> class.
        /// </summary>
        protected Chart()
        {
            InitializeComponent();
            // The designer gets only the bare PlotView. No model, axes or event handlers are
            // attached, so XAxis and YAxis stay null in design mode.
            if (this.IsInDesignMode())
                return;
            // The model is attached before InitChart so that the axes, legend and controller are
            // set on the model the view already shows.
            PlotView.Model = PlotModel;
            InitChart();
            // Must run after InitChart, because it subscribes to the axis wrappers that InitChart
            // creates.
            RegisterEvents();
        }

        #endregion Constructors
        #region Interface Hooks
        /// <summary>
        /// Invalidates the chart.
        /// </summary>
        public void InvalidateChart()
        {
            // Passing true also refreshes the series data before the redraw.
            PlotModel.InvalidatePlot(true);
        }

        /// <summary>
        /// Updates the chart.
        /// </summary>
        public void UpdateChart()
        {
            ((IPlotModel)PlotModel).Update(true);
        }

        /// <summary>
        /// Turns on antialising if applicable.
        /// </summary>
        public void TurnOnAntialiasingIfPossible()
        {
            // Unlike ToggleAntialiasingIfNecessary, this never turns antialiasing off when the
            // limit is reached. It leaves the current decorator in place.
            if (IsMaxHighQualityPointCountReached() == false)
            {
                PlotModel.RenderingDecorator = rc =>
                {
                    return new RenderingDecorator(rc){Aliased = false};
                };
            }
        }

        /// <summary>
        /// Turns off antialiasing.
        /// </summary>
        public void TurnOffAntialiasing()
        {
            PlotModel.RenderingDecorator = rc =>
            {
                return new RenderingDecorator(rc){Aliased = true};
            };
        }

        /// <summary>
        /// Clears the chart.
        /// </summary>
        /// <param name="resetAxes">If set to <c>true</c> axes are reset.</param>
        public virtual void Clear(bool resetAxes = true)
        {
            // Remove everything from PlotModel
            PlotModel.Series.Clear();
            PlotModel.Annotations.Clear();

            // Remove labels from all categorical axes
            PlotModel.Axes.Where(item => item is CategoryAxis).ForEach(item =>
            {
                ((CategoryAxis)item).Labels.Clear();
            });

            // Series, annotations and category labels are always cleared. Only the axis zoom state
            // depends on the flag.
            if (resetAxes)
            {
                ResetAxes();
            }
        }

        /// <summary>
        /// XAxis and YAxis are null in design mode, so these axis setters throw there.
        /// </summary>
        public void SetAxisTitles(string xAxisTitle, string yAxisTitle)
        {
            XAxis.Title = xAxisTitle;
            YAxis.Title = yAxisTitle;
        }

        public void SetAxisXType(AxisType type)
        {
            XAxis.SetAxisType(type);
        }

        public void SetAxisYType(AxisType type)
        {
            YAxis.SetAxisType(type);
        }

        /// <summary>
        /// Obsolete. Use the AxisX.AddCategoricalData() method and the axis Title property instead.
        /// </summary>
        /// <param name="labels"></param>
        public void AddAxisXCustomLabels(string[] labels)
        {
            XAxis.AddAxisLabels(labels);
        }

        /// <summary>
        /// Obsolete. Use the AxisY.AddCategoricalData() method and the axis Title property instead.
        /// </summary>
        /// <param name="labels"></param>
        public void AddAxisYCustomLabels(string[] labels)
        {
            YAxis.AddAxisLabels(labels);
        }

        /// <summary>
        /// Exports the plot to a temporary PDF file.
        /// </summary>
        /// <returns>The path of the temporary PDF file holding the plot of the Chart.</returns>
        public string AcquireDisplayedImage()
        {
            var plotExortParameters = GetDefaultImageParameters();
            var exporter = new PdfExporter()
            {
                Width = plotExortParameters.Width,
                Height = plotExortParameters.Height
            };
            // GetTempFileName creates an empty .tmp file. The PDF goes to a sibling path with the
            // .pdf extension, and the caller owns the returned file.
            string tempName = Path.GetTempFileName();
            tempName = Path.ChangeExtension(tempName, ".pdf");
            // File.Create overwrites any existing file at that path.
            using (var stream = File.Create(tempName))
            {
                exporter.Export(PlotModel, stream);
            }
            return tempName;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Initializes the main graph window.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // PlotView
            //
            PlotView.BackColor = Color.FromArgb(ColorSetupFactory.CurrentColorSettings?.ChartPlotBackColor ?? BackColor.ToArgb());
            PlotView.Dock = DockStyle.Fill;
            PlotView.Location = new Point(0, 0);
            PlotView.Name = "PlotView";
            PlotView.PanCursor = Cursors.Hand;
            Controls.Add(PlotView);
            //
            // Chart
            //
            Name = "Chart";
            ResumeLayout(false);
        }

        /// <summary>
        /// Does the OxyPlot initialization.
        /// </summary>
        private void InitChart()
        {
            // Falls back to the control's own font when no color settings are loaded.
            Font plotFont = new Font(ColorSetupFactory.CurrentColorSettings?.LabelFontFamily ?? Font.FontFamily.Name, ColorSetupFactory.CurrentColorSettings?.LabelTextSize ?? Font.Size);
            // Set up the bottom axis, use double format.
            var axis1 = new LinearAxis { Font = ColorSetupFactory.CurrentColorSettings?.LabelFontFamily ?? Font.FontFamily.Name, Position = AxisPosition.Bottom, ClipTitle = false, MajorGridlineStyle = LineStyle.Dot };
            // Without color settings the axes keep OxyPlot's default colors.
            if (ColorSetupFactory.CurrentColorSettings != null)
            {
                axis1.AxislineColor = OxyColor.FromArgb(Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ChartAxislineColor).A, Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ChartAxislineColor).R, Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ChartAxislineColor).G, Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ChartAxislineColor).B);
                axis1.TicklineColor = OxyColor.FromArgb(Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ChartTicklineColor).A, Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ChartTicklineColor).R, Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ChartTicklineColor).G, Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ChartTicklineColor).B);
                axis1.TextColor = OxyColor.FromArgb(Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ChartTextColor).A, Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ChartTextColor).R, Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ChartTextColor).G, Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ChartTextColor).B);
            }

            // Set up the Y axis
            var axis2 = new LinearAxis { Font = ColorSetupFactory.CurrentColorSettings?.LabelFontFamily ?? Font.FontFamily.Name, Position = AxisPosition.Left, ClipTitle = false, MajorGridlineStyle = LineStyle.Dot };
            if (ColorSetupFactory.CurrentColorSettings != null)
            {
                axis2.AxislineColor = OxyColor.FromArgb(Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ChartAxislineColor).A, Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ChartAxislineColor).R, Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ChartAxislineColor).G, Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ChartAxislineColor).B);
                axis2.TicklineColor = OxyColor.FromArgb(Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ChartTicklineColor).A, Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ChartTicklineColor).R, Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ChartTicklineColor).G, Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ChartTicklineColor).B);
                axis2.TextColor = OxyColor.FromArgb(Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ChartTextColor).A, Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ChartTextColor).R, Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ChartTextColor).G, Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ChartTextColor).B);
            }

            XAxis = new AxisWrapper(axis1, PlotModel);
            YAxis = new AxisWrapper(axis2, PlotModel);
            // Assigned through the property rather than the field so that the axis format and
            // minimum range are applied to both new axes. It must follow the creation of XAxis and
            // YAxis, because the setter uses them.
            NumberOfDecimalPlaces = DefaultNumberOfDecimalPlaces;

            // Twelve default colors. Series beyond the twelfth reuse them in order.
            PlotModel.DefaultColors = new List<OxyColor> { OxyColor.FromRgb(0x33, 0xA0, 0x2C), 
                OxyColor.FromRgb(0x1F, 0x78, 0xB4), 
                OxyColor.FromRgb(0xE3, 0x1A, 0x1C), 
                OxyColor.FromRgb(0xFF, 0x7F, 0x00), 
                OxyColor.FromRgb(0x6A, 0x3D, 0x9A),
                OxyColor.FromRgb(0xB1, 0x59, 0x28),
                OxyColor.FromRgb(0x66, 0x66, 0x66),
                OxyColor.FromRgb(0xCA, 0xB2, 0xD6),
                OxyColor.FromRgb(0xA6, 0xCE, 0xE3),
                OxyColor.FromRgb(0xB2, 0xDF, 0x8A),
                OxyColor.FromRgb(0xFB, 0x9A, 0x99),
                OxyColor.FromRgb(0xFF, 0xFF, 0x99)
            };

            // The extra right padding keeps the last bottom axis label from being clipped at the
            // edge.
            PlotModel.Padding = new OxyThickness(0, 0, 15, 0);
            PlotModel.Legends.Add(new Legend
            {
                LegendPosition = LegendPosition.TopCenter,
                LegendPlacement = LegendPlacement.Outside,
                LegendOrientation = LegendOrientation.Horizontal,
                LegendItemSpacing = 10
            });

            // Setup tracker functionalities
            TrackerManipulator = new CustomTrackerManipulator(PlotView, 500); // Custom tracker manipulator
            // Hover tracking is created here but bound only while interactivity is enabled. The
            // 500 passed to the manipulator is kept as given.
            _hoverTrack = new DelegatePlotCommand<OxyMouseEventArgs>(
                (view, ctrl, args) => ctrl.AddHoverManipulator(view, TrackerManipulator, args));

            var controller = new PlotController();
            // The right button is unbound, and EnableInteractivity never binds it again, so right
            // clicks are left to the WinForms control.
            controller.UnbindMouseDown(OxyMouseButton.Right); // Remove the badly behaving context menu
            PlotView.Controller = controller;
        }

        private void RegisterEvents()
        {
            PlotView.MouseDoubleClick += PlotView_MouseDoubleClick;
            XAxis.AxisChanged += AxisChanged;
            YAxis.AxisChanged += AxisChanged;
        }

        /// <summary>
        /// Gets the series associated with the title.
        /// </summary>
        /// <param name="seriesName"></param>
        /// <returns></returns>
        protected Series GetSeries(string seriesName)
        {
            if (IsSeriesAvailable(seriesName))
            {
                // The first series with a matching title is returned, so duplicate titles hide the
                // later ones. Null means no series has that title.
                return PlotModel.Series.First(item => item.Title == seriesName);
            }
            return null;
        }

        protected bool IsSeriesAvailable(string seriesName)
        {
            return PlotModel.Series.Any(item => item.Title == seriesName);
        }

        private ExportGraphImageParameters GetDefaultImageParameters()
        {
            // Uses the model's last laid-out size, truncated to whole pixels. Before the first
            // render this can be zero.
            return new ExportGraphImageParameters((int)PlotModel.Width, (int)PlotModel.Height, Color.White);
        }

        private void ExportChartToPngStream(Stream outputStream, ExportGraphImageParameters imagePars)
        {
            var imageBackColor = imagePars.BackColor;
            var exporter = new PngExporter()
            {
                Width = imagePars.Width,
                Height = imagePars.Height,
                Background = OxyColor.FromArgb(imageBackColor.A, imageBackColor.R, imageBackColor.G, imageBackColor.B)
            };
            exporter.Export(PlotModel, outputStream);
        }

        protected bool IsSeriesVisible(Series series, Dictionary<string, bool> visibilityFlags) // custom visibility with seriname pair tag
        {
            // A series tagged with an X and Y name pair is visible only when both names are
            // present and both are true. Otherwise the title alone decides, and a missing title
            // counts as hidden.
            var seriesNames = series.Tag as SeriesNamePair;
            if (seriesNames != null)
            {
                return visibilityFlags.ContainsKey(seriesNames.XValueName) && visibilityFlags.ContainsKey(seriesNames.YValueName) &&
                       (visibilityFlags[seriesNames.XValueName] && visibilityFlags[seriesNames.YValueName]);
            }
            return visibilityFlags.ContainsKey(series.Title) && visibilityFlags[series.Title];
        }
        #endregion

        #region Abstract methods
        public abstract void SetAxisXAutoScale(double minBound, double maxBound);
        public abstract void AdjustAxisAbsoluteMinMaxToDataRange();
        public abstract void ClearAxisAbsoluteMinMaxLimit();
        public abstract void SetAxisYAutoScale(double minBound, double maxBound);
        #endregion
        #region Protected methods

        /// <summary>
        /// Decides antialiasing at each zoom and reset. It is called on the UI thread during
        /// events.
        /// </summary>
        protected abstract bool IsMaxHighQualityPointCountReached();
        protected abstract Series AddSeries(object moniker);
        #endregion

        #region Virtual methods
        /// <summary>
        /// Enables/disables the chart interactivity.
        /// </summary>
        /// <param name="enabled">True if interactivity is available, false overwise.</param>
        public virtual void EnableInteractivity(bool enabled)
        {
            IsInteractivityEnabled = enabled;
            // X zoom follows the horizontal zoom flag and Y zoom the vertical one.
            XAxis.EnableInteractivity(enabled && IsEnabledHZoom);
            YAxis.EnableInteractivity(enabled && IsEnabledVZoom);
            // Panning of each axis then follows its own pan flag.
            XAxis.AssociatedAxis.IsPanEnabled = enabled && IsEnabledHPan;
            YAxis.AssociatedAxis.IsPanEnabled = enabled && IsEnabledVPan;
            // Pan and zoom bindings depend only on the enabled flag. The IsEnabled pan and zoom
            // properties act only through the axes above.
            if (enabled)
            {
                PlotView.Controller.BindMouseEnter(_hoverTrack);
                PlotView.Controller.BindMouseWheel(PlotCommands.ZoomWheel);
                PlotView.Controller.BindMouseDown(OxyMouseButton.Left, PlotCommands.PanAt);
                PlotView.Controller.BindMouseDown(OxyMouseButton.Middle, PlotCommands.ZoomRectangle);
            }
            else
            {
                // Unbinding clears every command on these gestures, including any a derived class
                // bound itself.
                PlotView.Controller.UnbindMouseEnter();
                PlotView.Controller.UnbindMouseWheel();
                PlotView.Controller.UnbindMouseDown(OxyMouseButton.Left);
                PlotView.Controller.UnbindMouseDown(OxyMouseButton.Middle);
            }
        }

        /// <summary>
        /// Sets the visibility flags for the series in the chart.
        /// </summary>
        /// <param name="visibilityFlags">Series name and visibility flag pairs.</param>
        public virtual void SetSeriesVisibilityFlags(Dictionary<string, bool> visibilityFlags)
        {
            // Every series gets a value, so a series absent from the dictionary is hidden, not
            // left as it was.
            PlotModel.Series.ForEach(item =>
                                     {
                                         item.IsVisible = IsSeriesVisible(item, visibilityFlags);
                                     });
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Adds the annotation to the chart.
        /// </summary>
        /// <param name="annotation">An <see cref="IChartAnnotation"/>.</param>
        public void AddChartAnnotation(IChartAnnotation annotation)
        {
            // Only the wrapped OxyPlot annotation is stored. Clear removes it along with all
            // others.
            PlotModel.Annotations.Add(annotation.Annotation);
        }

        /// <summary>
        /// Sets the cursor image for the chart.
        /// </summary>
        /// <param name="cursor"></param>
        public void SetCursor(Cursor cursor)
        {
            PlotView.Cursor = cursor;
        }

        /// <summary>
        /// Gets the series names in the chart.
        /// </summary>
        /// <returns>Array of series names. Series without a title are left out.</returns>
        public string[] GetSeriesNames()
        {
            // Order follows the model's series order. Untitled series are skipped, so indexes can
            // differ from GetSeriesVisibilityFlags.
            return PlotModel.Series.Where(item => !string.IsNullOrEmpty(item.Title)).Select(item => item.Title).ToArray();
        }

        /// <summary>
        /// Gets the visibility flags for each series in the chart.
        /// </summary>
        /// <returns></returns>
        public virtual bool[] GetSeriesVisibilityFlags()
        {
            // One flag per series, including untitled ones, in model order.
            return PlotModel.Series.Select(item => item.IsVisible).ToArray();
        }
        /// <summary>
        /// Sets the visibility flags for each series in the chart.
        /// </summary>
        /// <param name="flags"></param>
        public virtual void SetSeriesVisibilityFlags(bool[] flags)
        {
            // A shorter flags array is accepted. Series beyond its length keep their visibility
            // only if ForEach stops at the array end, and a longer array throws before any series
            // changes.
            if (flags.Length > PlotModel.Series.Count)
                throw new ChartException("flags array length and series count mismatch.");
            PlotModel.Series.ForEach((item, i) =>
                                     {
                                         item.IsVisible = flags[i];
                                     });
        }

        /// <summary>
        /// Saves the plot to a file.
        /// </summary>
        /// <param name="fileName"></param>
        public void SaveToFile(string fileName)
        {
            using (var dlgSaveImage = new ExportGraphImageDialog())
            {
                dlgSaveImage.ImageParameters = GetDefaultImageParameters();
                if (dlgSaveImage.ShowDialog() == DialogResult.OK)
                {
                    // The file is created only after the dialog is confirmed. Cancelling leaves
                    // the disk untouched.
                    using (var stream = File.Create(fileName))
                    {
                        ExportChartToPngStream(stream, dlgSaveImage.ImageParameters);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the chart image to the clipboard.
        /// </summary>
        public void CopyToClipboard()
        {
            using (var dlgSaveImage = new ExportGraphImageDialog())
            {
                dlgSaveImage.ImageParameters = GetDefaultImageParameters();
                if (dlgSaveImage.ShowDialog() == DialogResult.OK)
                {
                    // Image.FromStream needs the stream open while the image is in use, so the
                    // image is disposed inside the stream's using block, after the clipboard has
                    // it.
                    using (MemoryStream m = new MemoryStream())
                    {
                        ExportChartToPngStream(m, dlgSaveImage.ImageParameters);
                        m.Position = 0;
                        using (Image cscImg = Image.FromStream(m))
                        {
                            Clipboard.SetImage(cscImg);
                        }
                    }
                }
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the X axis wrapper.
        /// </summary>
        /// <value>
        /// The <see cref="IAxis"/>.
        /// </value>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public IAxis AxisX => XAxis;

        /// <summary>
        /// Gets the Y axis wrapper.
        /// </summary>
        /// <value>
        /// The <see cref="IAxis"/>.
        /// </value>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public IAxis AxisY => YAxis;

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public string Title
        {
            get { return PlotModel.Title; }
            set { 
                PlotModel.Title = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to use super exponental format on the axes.
        /// </summary>
        /// <value>
        /// <c>true</c> if [use super exponential format]; otherwise, <c>false</c>.
        /// </value>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool UseSuperExponentialFormat
        {
            // Read from X only. The setter keeps X and Y equal.
            get { return XAxis.UseSuperExponentialFormat; }
            set
            {
                XAxis.UseSuperExponentialFormat = value;
                YAxis.UseSuperExponentialFormat = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to extend the axis labels with a leading zero to display exact number of decimal places <see cref="NumberOfDecimalPlaces"/>.
        /// </summary>
        /// <value>
        /// <c>true</c> if [use exact number of decimal places]; otherwise, <c>false</c>.
        /// </value>
        [DefaultValue(false)]
        public bool UseExactNumberOfDecimalPlaces
        {
            get { return _useExactNumberOfDecimalPlaces; }
            set
            {
                _useExactNumberOfDecimalPlaces = value;
                // The flag is stored first so that the designer still serializes it, even though
                // the axes do not exist there.
                if (this.IsInDesignMode())
                    return;
                var format = StringConversions.GetStringFormat(NumberOfDecimalPlaces, UseExactNumberOfDecimalPlaces);
                SetAxisStringFormat(format);
            }
        }

        /// <summary>
        /// Gets or sets the number of decimal places in axes.
        /// </summary>
        /// <value>
        /// <see cref="System.Int32"/> positive number of decimal places.
        /// </value>
        [DefaultValue(DefaultNumberOfDecimalPlaces)]
        public int NumberOfDecimalPlaces
        {
            get { return _numberOfDecimalPlaces; }
            set
            {
                // Zero is allowed and gives a format with no decimals; only negative counts are
                // rejected, before any state changes.
                if (value < 0)
                    throw new ArgumentException("Value must be non-negative");
                _numberOfDecimalPlaces = value;
                // In the designer the axes are never built, so only the field is stored and the
                // axis format is left alone.
                if (this.IsInDesignMode())
                    return;
                var format = StringConversions.GetStringFormat(NumberOfDecimalPlaces, UseExactNumberOfDecimalPlaces);
                SetAxisStringFormat(format);
                // Minimum zoom span is one unit of the second-to-last shown decimal place, so a
                // zoomed axis always spans at least ten tick steps at the current precision. With
                // 4 places, 1 / 10^3 = 0.001; with 0 places, 1 / 10^-1 = 10.
                double minimumRange = 1.0 / Math.Pow(10, NumberOfDecimalPlaces - 1);
                XAxis.MinimumRange = minimumRange;
                YAxis.MinimumRange = minimumRange;
                // Calls into the derived class on every change, including the first one from
                // InitChart inside the base constructor, before any derived constructor body has
                // run.
                AdjustAxisAbsoluteMinMaxToDataRange();
            }
        }

        /// <summary>
        /// Both axes always share one format.
        /// </summary>
        private void SetAxisStringFormat(string format)
        {
            XAxis.StringFormat = format;
            YAxis.StringFormat = format;
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Handles the MouseDoubleClick event of the PlotView control.
        /// Double click - reset axes.
        /// </summary>
        private void PlotView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && IsInteractivityEnabled)
            {
                // A double click counts only with the left button and only while interactivity is
                // on. The steps run in this order: reset the axes, choose antialiasing for the new
                // visible range, then redraw.
                ResetAxes();
                ToggleAntialiasingIfNecessary();
                InvalidateChart();
            }
        }

        /// <summary>
        /// Resets all controlled axes to their default values.
        /// </summary>
        public void ResetAxes()
        {
            // Resets every axis in the model, including any added outside XAxis and YAxis.
            foreach (var axis in PlotModel.Axes)
            {
                axis.Reset();
            }
        }

        /// <summary>
        /// Invoked when a controlled axis has been changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AxisChanged(object sender, AxisChangedEventArgs e)
        {
            // Only zoom changes re-evaluate antialiasing. Pans and resets do not trigger it here.
            if (e.ChangeType == AxisChangeTypes.Zoom)
            {
                ToggleAntialiasingIfNecessary();
            }
        }

        /// <summary>
        /// Turns antialiasing on below the high quality point limit and off at or above it. The
        /// decision is left to the derived class.
        /// </summary>
        private void ToggleAntialiasingIfNecessary()
        {
            if (IsMaxHighQualityPointCountReached() == false)
            {
                PlotModel.RenderingDecorator = rc =>
                {
                    return new RenderingDecorator(rc){Aliased = false};
                };
            }
            else
            {
                PlotModel.RenderingDecorator = rc =>
                {
                    return new RenderingDecorator(rc){Aliased = true};
                };
            }
        }
        #endregion Event Handlers
        #region IDisposable overrides

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control" /> and its child controls and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // The tracker is disposed after the base control, and only on explicit disposal. The
            // null check covers design mode, where InitChart never runs.
            base.Dispose(disposing);
            if (disposing)
            {
                TrackerManipulator?.Dispose();
            }
        }
        #endregion
    }
}
