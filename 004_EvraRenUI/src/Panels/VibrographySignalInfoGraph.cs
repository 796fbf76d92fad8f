/*
 * Plots per-subset signal statistics of a vibrography measurement as six line series and offers
 * chart actions through a context menu. SetData checks its inputs, stores the selected data unit
 * and fills the chart. ShowSignalData later hands that same unit to the presenter obtained in
 * Reinitialize, so Reinitialize and SetData must run before it. SetGraphParameters and
 * UpdateAxisTitles change appearance and axis labels apart from the data, and the menu handler
 * toggles markers, copies or saves the chart.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.Annotations;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.Vibrography;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Windows;
using EvraRen.UI.Base;
using EvraRen.UI.Charts;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Properties;
using EvraRen.Utilities;

namespace EvraRen.UI.Panels
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "It's ok because we are only using a library.")]
    public class VibrographySignalInfoGraph : UserControl, IVibrographySignalInfoGraphView
    {
        /// <summary>
        /// Remembered by SetData so that ShowSignalData can pass the same unit back to the
        /// presenter; it stays null until SetData succeeds.
        /// </summary>
        private GraphDataUnitBase _selectedGraphDataUnit;
        /// <summary>
        /// Assigned in Reinitialize; the presenter is resolved only when ShowSignalData first reads
        /// Value.
        /// </summary>
        private Lazy<VibrographyPresenter> _presenter;
        private ICursorManager _cursorManager;
        private IContainer components;
        private LineChart _chart;
        private SaveFileDialog _saveChartAsFile;

        public VibrographySignalInfoGraph()
        {
            InitializeComponent();

            var contextMenu = new VibrographySignalInfoContextMenu();
            // The menu is attached to the chart, so it opens when the user right-clicks on the
            // plot area.
            _chart.ContextMenuStrip = contextMenu;
            // Each clicked item is routed to ContextMenu_ItemClicked, which chooses the action
            // from the item's Tag.
            contextMenu.ItemClicked += ContextMenu_ItemClicked;

            ColorSetupFactory.SetControlColorSettings(this);
        }

        // IUserInterface implementation
        public ICursorManager CursorManager =>
            _cursorManager ?? (_cursorManager = new CursorManager(this));
        public WindowId Id { get; set; }
        public IUserInterfaceLink Link { get; set; }
        public bool VetoWindowClose { get; set; }

        public void Reinitialize(IPresenterFactory factory)
        {
            // Reuses a presenter the factory already holds and creates one only when GetPresenter
            // returns null.
            _presenter = factory.GetPresenter<VibrographyPresenter>() ??
                         factory.CreatePresenter<VibrographyPresenter>();
        }

        public void ReleaseResources()
        {
        }

        public void SetData(GraphDataUnitBase dataUnit, IReadOnlyList<SignalInfoResults> signalInfoResults, IReadOnlyList<double> xValues)
        {
            // All checks run before any state changes, so a rejected call leaves the previous unit
            // and chart untouched; a null dataUnit is reported only after both lists pass.
            if (signalInfoResults == null)
                throw new ArgumentNullException(nameof(signalInfoResults));
            if (xValues == null)
                throw new ArgumentNullException(nameof(xValues));
            if (signalInfoResults.Count != xValues.Count)
                throw new ArgumentException("length of signalInfoResults and xValues must be equal.");
            _selectedGraphDataUnit = dataUnit ?? throw new ArgumentNullException(nameof(dataUnit));

            // Disabling interactivity while points are added keeps the user from panning or
            // zooming a half-filled chart.
            _chart.Clear();
            _chart.EnableInteractivity(false);
            // Each index adds one point to each of six named series at the same x value. For
            // example, three results give eighteen points, three per series. Empty lists leave the
            // chart cleared and empty.
            for (int i = 0; i < signalInfoResults.Count; i++)
            {
                _chart.AddPoint(UiStrings.signalMaximum, xValues[i], signalInfoResults[i].Maximum);
                _chart.AddPoint(UiStrings.signalMinimum, xValues[i], signalInfoResults[i].Minimum);
                _chart.AddPoint(UiStrings.signalPeak, xValues[i], signalInfoResults[i].Peak);
                _chart.AddPoint(UiStrings.signalPeakToPeak, xValues[i], signalInfoResults[i].PeakToPeak);
                _chart.AddPoint(UiStrings.signalRootMeanSquare, xValues[i], signalInfoResults[i].RootMeanSquare);
                _chart.AddPoint(UiStrings.signalCrestFactor, xValues[i], signalInfoResults[i].CrestFactor);
            }

            _chart.TurnOnAntialiasingIfPossible();
            _chart.InvalidateChart();
            _chart.EnableInteractivity(true);
        }

        public void SetGraphParameters(GraphParameters graphParameters)
        {
            // Copies the line and scale-format settings onto the chart; a null graphParameters
            // throws NullReferenceException on this first access.
            _chart.SetLineThickness(graphParameters.LineThickness);
            _chart.HighQualityPointCount = graphParameters.HighQualityPointCount;
            _chart.NumberOfDecimalPlaces = graphParameters.NumberOfDecimalPlacesInScale;
            _chart.UseExactNumberOfDecimalPlaces = graphParameters.UseExactNumberOfDecimalPlacesInScale;
            _chart.UseSuperExponentialFormat = graphParameters.UseSuperExponentialFormat;
        }

        public void UpdateAxisTitles(bool hasExcFreq)
        {
            // With an excitation frequency the x axis is labelled with that quantity's
            // description, otherwise with subset sweep time in seconds. The y title is always left
            // empty.
            string xTitle = hasExcFreq ? MeasuredQuantityType.ExcitationFrequencyHz.GetDescription() :
                UiStrings.subsetSweepTime + " [s]";
            _chart.SetAxisTitles(xTitle, String.Empty);
        }

        private void ContextMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            ToolStripMenuItem menuItem = e.ClickedItem as ToolStripMenuItem;
            object tag = menuItem?.Tag;
            // Items that are not menu items or carry no action-type tag, such as the separator,
            // are ignored.
            if (!(tag is VibrographyContextMenuActionType actionType))
                return;

            switch (actionType)
            {
                case VibrographyContextMenuActionType.ShowMarkers:
                    // The check mark is the stored state: flipping it first and then passing it on
                    // keeps marker visibility and the menu in step.
                    menuItem.Checked = !menuItem.Checked;
                    _chart.SetMarkersVisibility(menuItem.Checked);
                    _chart.InvalidateChart();
                    break;

                case VibrographyContextMenuActionType.CopyGraphToClipboard:
                    _chart.CopyToClipboard();
                    break;

                case VibrographyContextMenuActionType.SaveGraphAs:
                    // The chart is written only when the user confirms the dialog; cancelling does
                    // nothing.
                    if (_saveChartAsFile.ShowDialog() == DialogResult.OK)
                        _chart.SaveToFile(_saveChartAsFile.FileName);
                    break;

                default:
                    // Any tagged action not handled above throws rather than being silently
                    // dropped.
                    throw new NotSupportedException(nameof(actionType));
            }
        }

        public void ShowSignalData()
        {
            // Runs through Link, so Link must be set. Subsets are analysed before their info is
            // shown, and both calls use the unit from the last successful SetData.
            Link.RunEventHandler(() => 
            {
                _presenter.Value.AnalyseSubsets(_selectedGraphDataUnit);
                _presenter.Value.ShowSignalInfoData(_selectedGraphDataUnit);
            });
        }

        // UserControl related
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            _chart = new LineChart();
            _saveChartAsFile = new SaveFileDialog();
            SuspendLayout();
            // 
            // _chart
            // 
            _chart.Dock = DockStyle.Fill;
            _chart.HighlightedSymbolSize = 5D;
            _chart.HighQualityPointCount = 0;
            _chart.IsEnabledHPan = true;
            _chart.IsEnabledHZoom = true;
            _chart.IsEnabledVPan = true;
            _chart.IsEnabledVZoom = true;
            _chart.Location = new Point(0, 0);
            _chart.Name = "_chart";
            _chart.NumberOfDecimalPlaces = 4;
            _chart.Size = new Size(457, 365);
            _chart.TabIndex = 0;
            _chart.Title = null;
            _chart.UseExactNumberOfDecimalPlaces = false;
            _chart.UseSuperExponentialFormat = false;
            // 
            // VibrographySignalInfoGraph
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_chart);
            Name = "VibrographySignalInfoGraph";
            Size = new Size(457, 365);
            ResumeLayout(false);
        }

        bool IView.Enabled
        {
            get => Enabled;
            set => Enabled = value;
        }
    }
}
