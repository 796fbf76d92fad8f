/*
 * A chart panel that a presenter fills with strain points. Reinitialize takes the presenter from
 * the factory. The presenter then drives the drawing through Clear, AddPoint and AddGroupedPoint,
 * and FinalizeGraph sets the markers, interactivity, axis titles and antialiasing and invalidates
 * the chart. Each of these calls runs on the UI side through Link.RunBlocking, and the call does
 * nothing while Link is null. InitializeComponent builds the chart, docked to fill the panel, with
 * pan and zoom on both axes.
 */
using EvraRen.FlcAnalysis.Properties;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.FlcAnalysis.Panels;
using EvraRen.Presenter.FlcAnalysis.Panels.Views;
using EvraRen.UI.Base;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EvraRen.FlcAnalysis.Panels
{
    /// <summary>
    /// Forming limit diagram of the analysed folder: major over minor strain, one point per
    /// section of each project (the open project's in red, switched-off ones in grey) and the
    /// curve through the points averaged per geometry.
    /// </summary>
    public class FlcGraphPanel : UserControl, IFlcGraphView
    {
        private Lazy<FlcGraphPresenter> _presenter;
        private ICursorManager _cursorManager;
        private IContainer components;
        private EvraRen.UI.Charts.LineChart _graph;

        public FlcGraphPanel()
        {
            InitializeComponent();
        }

        #region IFlcGraphView interface

        /// <summary>
        /// Created on first access and kept for the panel's lifetime.
        /// </summary>
        public ICursorManager CursorManager => _cursorManager ?? (_cursorManager = new CursorManager(this));

        public WindowId Id { get; set; }

        public IUserInterfaceLink Link { get; set; }

        public bool VetoWindowClose { get; set; }

        bool IView.Enabled
        {
            get => Enabled;
            set => Enabled = value;
        }

        public void Reinitialize(IPresenterFactory factory)
        {
            // A presenter the factory already holds is reused, and only otherwise is a new one
            // created; the Lazy defers its construction until first use.
            _presenter = factory.GetPresenter<FlcGraphPresenter>() ?? factory.CreatePresenter<FlcGraphPresenter>();
        }

        public void ReleaseResources()
        {
        }

        #endregion IFlcGraphView interface

        #region Dialog-specific interface

        /// <summary>
        /// Exposes the chart under its base chart type.
        /// </summary>
        internal EvraRen.UI.Charts.DataPointSeriesChart Graph => _graph;

        #endregion Dialog-specific interface

        #region IFlcGraphView members

        public void Clear(bool resetAxes = true)
        {
            // With resetAxes left at its default of true, the axes are reset together with the
            // data.
            Link?.RunBlocking(() => _graph.Clear(resetAxes));
        }

        public void AddGroupedPoint(double xValue, double yValue, string projectNames)
        {
            // The point is first added to the series named by Resources.flc, so it is part of that
            // series' line, and is then highlighted at size 5 with projectNames passed as its
            // text.
            Link?.RunBlocking(() =>
            {
                _graph.AddPoint(Resources.flc, xValue, yValue);
                _graph.HighlightedSymbolSize = 5;
                _graph.HighlightPoint(Resources.flc, xValue, yValue, projectNames);
            });
        }

        public void AddPoint(double xValue, double yValue, string projectName, bool isSelected, bool isEnabled)
        {
            Link?.RunBlocking(() =>
            {
                // As in the section graph, the size is chart-wide and set before each point.
                _graph.HighlightedSymbolSize = isSelected ? 6 : 3;
                // The disabled check comes first, so a point that is both selected and disabled is
                // drawn grey, at size 6.
                _graph.HighlightPoint(xValue, yValue, !isEnabled ? Color.Gray : isSelected ? Color.Red : Color.Blue, projectName);
            });
        }

        public void FinalizeGraph()
        {
            Link?.RunBlocking(() =>
            {
                _graph.SetMarkersVisibility(true);
                _graph.EnableInteractivity(true);
                _graph.SetAxisTitles(Resources.minorStrain, Resources.majorStrain);
                _graph.TurnOnAntialiasingIfPossible();
                _graph.InvalidateChart();
            });
        }

        #endregion IFlcGraphView members

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // The base Control.Dispose also disposes the child controls, the chart among them.
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            _graph = new EvraRen.UI.Charts.LineChart();
            SuspendLayout();
            // 
            // _graph
            // 
            _graph.Dock = DockStyle.Fill;
            _graph.HighQualityPointCount = 10000;
            _graph.IsEnabledHPan = true;
            _graph.IsEnabledHZoom = true;
            _graph.IsEnabledVPan = true;
            _graph.IsEnabledVZoom = true;
            _graph.Location = new System.Drawing.Point(0, 0);
            _graph.Name = "_graph";
            _graph.Size = new System.Drawing.Size(312, 312);
            _graph.TabIndex = 0;
            _graph.Title = "";
            _graph.UseExactNumberOfDecimalPlaces = false;
            // 
            // FlcGraphPanel
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_graph);
            Name = "FlcGraphPanel";
            Size = new System.Drawing.Size(312, 312);
            ResumeLayout(false);
        }
    }
}
