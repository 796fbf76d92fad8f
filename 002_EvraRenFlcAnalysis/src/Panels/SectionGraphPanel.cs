/*
 * Plots the data of one section at a time in a line chart, with a combo box to pick the section.
 * Picking an entry sends its index to the presenter's ShowSectionData. The view methods clear and
 * scale the chart and add series, highlighted points and sampled functions. FinalizeGraph then
 * sets markers, interactivity, axis titles and antialiasing and redraws. Each of these methods
 * runs through Link?.RunBlocking, so it does nothing while Link is unset.
 */
using EvraRen.Presenter.Base;
using EvraRen.Presenter.FlcAnalysis.Panels;
using EvraRen.Presenter.FlcAnalysis.Panels.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Controls;
using EvraRen.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace EvraRen.FlcAnalysis.Panels
{
    public class SectionGraphPanel : UserControl, ISectionGraphView
    {
        /// <summary>
        /// Set by Reinitialize. The combo handler reads it, so Reinitialize must come before any
        /// selection change.
        /// </summary>
        private Lazy<SectionGraphPresenter> _presenter;
        private ICursorManager _cursorManager;
        private IContainer components;
        private EvraRen.UI.Charts.LineChart _graph;
        private ComboBox _selectionCmb;

        public SectionGraphPanel()
        {
            InitializeComponent();
            if (FormExtensions.IsInDesignMode())
            {
                return;
            }
            // A change of the selected entry asks the presenter for that section's data. This
            // handler is wired only outside design mode.
            _selectionCmb.SelectedIndexChanged += (s, e) => Link.RunEventHandler(() => _presenter.Value.ShowSectionData(_selectionCmb.SelectedIndex));
        }

        #region ISectionGraphView interface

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
            _presenter = factory.GetPresenter<SectionGraphPresenter>() ?? factory.CreatePresenter<SectionGraphPresenter>();
        }

        public void ReleaseResources()
        {
        }

        #endregion ISectionGraphView interface

        #region Dialog-specific interface

        /// <summary>
        /// Exposes the chart under its base chart type to dialogs in this assembly.
        /// </summary>
        internal EvraRen.UI.Charts.DataPointSeriesChart Graph => _graph;

        #endregion Dialog-specific interface

        #region ISectionGraphView members

        public void SetSelectionItems(IList<string> items)
        {
            Link?.RunBlocking(() =>
            {
                // Binding replaces the combo contents. The combo is enabled only for a non-empty
                // list, and then the first section is selected.
                _selectionCmb.DataSource = items;
                _selectionCmb.Enabled = items != null && items.Count > 0;
                if (items != null && items.Count > 0)
                {
                    _selectionCmb.SelectedIndex = 0;
                }
            });
        }

        public void Clear()
        {
            Link?.RunBlocking(() => _graph.Clear(true));
        }

        public void SetAxisYScale(double min, double max)
        {
            Link?.RunBlocking(() =>
            {
                _graph.AxisY.Minimum = min;
                _graph.AxisY.Maximum = max;
            });
        }

        public void AddSeries(string seriesName, System.Collections.Generic.IReadOnlyList<double?> xValues, System.Collections.Generic.IReadOnlyList<double?> yValues)
        {
            Link?.RunBlocking(() =>
            {
                for (int i = 0; i < xValues.Count; i++)
                {
                    // Missing values become NaN points. yValues is read with the indexes of
                    // xValues, so it must be at least as long.
                    _graph.AddPoint(seriesName, xValues[i] ?? double.NaN, yValues[i] ?? double.NaN);
                }
            });
        }

        public void AddHighlightedPoint(double xValue, double yValue, bool isRedAndBiggerThanUsual)
        {
            Link?.RunBlocking(() =>
            {
                // An emphasized point is red at symbol size 6; any other is blue at size 3.
                _graph.HighlightedSymbolSize = isRedAndBiggerThanUsual ? 6 : 3;
                _graph.HighlightPoint(xValue, yValue, isRedAndBiggerThanUsual ? System.Drawing.Color.Red : System.Drawing.Color.Blue, null);
            });
        }

        public void AddFunctionSeries(string seriesName, Func<double, double> function, double x0, double x1, int n)
        {
            Link?.RunBlocking(() => _graph.AddFunctionSeries(seriesName, function, x0, x1, n));
        }

        public void FinalizeGraph()
        {
            Link?.RunBlocking(() =>
            {
                // Markers are hidden once the series are in; interactivity and antialiasing are
                // turned on before the chart is invalidated for a repaint.
                _graph.SetMarkersVisibility(false);
                _graph.EnableInteractivity(true);
                // The axis titles are the descriptions of the Z and G physical units.
                _graph.SetAxisTitles(Domain.DataTypes.GraphData.GraphPhysicalUnit.Z.GetDescription(), Domain.DataTypes.GraphData.GraphPhysicalUnit.G.GetDescription());
                _graph.TurnOnAntialiasingIfPossible();
                _graph.InvalidateChart();
            });
        }

        #endregion ISectionGraphView members

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the chart fills the panel, and the combo, added first, sits in front of
        /// it anchored to the top right.
        /// </summary>
        private void InitializeComponent()
        {
            _selectionCmb = new ComboBox();
            _graph = new EvraRen.UI.Charts.LineChart();
            SuspendLayout();
            // 
            // _selectionCmb
            // 
            _selectionCmb.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            _selectionCmb.DropDownStyle = ComboBoxStyle.DropDownList;
            _selectionCmb.FormattingEnabled = true;
            _selectionCmb.Location = new System.Drawing.Point(241, 0);
            _selectionCmb.Name = "_selectionCmb";
            _selectionCmb.Size = new System.Drawing.Size(71, 21);
            _selectionCmb.TabIndex = 3;
            // 
            // _graph
            // 
            _graph.Dock = DockStyle.Fill;
            _graph.HighlightedSymbolSize = 5d;
            _graph.HighQualityPointCount = 10000;
            _graph.IsEnabledHPan = true;
            _graph.IsEnabledHZoom = true;
            _graph.IsEnabledVPan = true;
            _graph.IsEnabledVZoom = true;
            _graph.Location = new System.Drawing.Point(0, 0);
            _graph.Name = "_graph";
            _graph.Size = new System.Drawing.Size(312, 312);
            _graph.TabIndex = 2;
            _graph.Title = "";
            _graph.UseExactNumberOfDecimalPlaces = false;
            // 
            // SectionGraphPanel
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_selectionCmb);
            Controls.Add(_graph);
            Name = "SectionGraphPanel";
            Size = new System.Drawing.Size(312, 312);
            ResumeLayout(false);
        }
    }
}
