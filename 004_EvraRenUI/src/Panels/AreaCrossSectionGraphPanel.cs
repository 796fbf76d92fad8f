/*
 * Shared base for panels that plot area cross-section curves: a combo box picks the section, a
 * line chart draws it, and subclasses forward the picked index to their own presenter. A presenter
 * fills the chart by calling ClearGraph, then AddSeries once per curve, then FinalizeGraph to
 * apply display settings and redraw. Every chart or combo update is wrapped in Link.RunBlocking
 * and is skipped entirely while Link is null.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes;
using GraphData = EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Panels.Views;
using EvraRen.UI.Charts;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Controls;
using EvraRen.UI.Base;
using EvraRen.Utilities;

namespace EvraRen.UI.Panels
{
    public abstract partial class AreaCrossSectionGraphPanel :
        UserControl,
        IAreaCrossSectionGraphView
    {
        #region Fields

        /// <summary>
        /// Created on first read of CursorManager and reused after that.
        /// </summary>
        private ICursorManager _cursorManager;

        #endregion

        #region Constructors

        protected AreaCrossSectionGraphPanel()
        {
            this.InitializeComponent();

            // In the designer only the layout is built; the axis setup, event wiring and colour
            // setup below are skipped.
            if (FormExtensions.IsInDesignMode())
            {
                return;
            }

            Chart.SetAxisTitles(GraphData.GraphPhysicalUnit.MillimeterSquared.GetDescription(), string.Empty);
            Chart.EnableInteractivity(true);

            // Routes combo changes through Link to the subclass hook, so setting SelectedIndex
            // from code reaches the presenter too.
            _selectionCmb.SelectedIndexChanged += (s, e) => Link.RunEventHandler(() => OnSectionSelectionChanged(_selectionCmb.SelectedIndex));

            ColorSetupFactory.SetControlColorSettings(this);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Lazily builds one CursorManager for this panel on first access.
        /// </summary>
        public ICursorManager CursorManager => _cursorManager ?? (_cursorManager = new CursorManager(this));

        public WindowId Id { get; set; }

        public IUserInterfaceLink Link { get; set; }

        public bool VetoWindowClose { get; set; }

        #endregion

        #region Methods

        public void ReleaseResources()
        {
        }

        /// <summary>
        /// The combo is enabled for one or more items but shown only for two or more, so a single
        /// section needs no picker. For example, 3 items with selectLastInsteadOfFirst true select
        /// index 2; a null or empty list selects nothing.
        /// </summary>
        public void SetSelectionItems(IList<string> items, bool selectLastInsteadOfFirst)
        {
            Link?.RunBlocking(() =>
            {
                _selectionCmb.DataSource = items;
                _selectionCmb.Enabled = items != null && items.Count > 0;
                _selectionCmb.Visible = items != null && items.Count > 1;

                if (items != null && items.Count > 0)
                {
                    // ReSharper disable once RedundantAssignment
                    _selectionCmb.SelectedIndex = selectLastInsteadOfFirst ? items.Count - 1 : 0;
                }
            });
        }

        /// <summary>
        /// Called with the combo's new index; subclasses pass it to their presenter.
        /// </summary>
        protected abstract void OnSectionSelectionChanged(int sectionIndex);

        /// <summary>
        /// Both checks run before the Link check, so bad input throws even when Link is null. Null
        /// entries become NaN points: x [1, null] with y [2, 3] adds (1, 2) and (NaN, 3).
        /// </summary>
        public void AddSeries(string seriesName, IReadOnlyList<double?> xValues, IReadOnlyList<double?> yValues)
        {
            if (string.IsNullOrEmpty(seriesName))
            {
                throw new ArgumentException("seriesName can't be empty or null.");
            }

            if (xValues.Count != yValues.Count)
            {
                throw new ArgumentException("X and Y values count mismatches.");
            }

            Link?.RunBlocking(() =>
            {
                for (var i = 0; i < xValues.Count; i++)
                {
                    Chart.AddPoint(seriesName, xValues[i] ?? double.NaN, yValues[i] ?? double.NaN);
                }
            });
        }

        /// <summary>
        /// Call after the AddSeries calls for a graph; it applies the display parameters and then
        /// invalidates the chart so it redraws.
        /// </summary>
        public void FinalizeGraph(GraphParameters graphParameters)
        {
            Link?.RunBlocking(() =>
            {
                Chart.HighQualityPointCount = graphParameters.HighQualityPointCount;
                Chart.SetMarkersVisibility(graphParameters.ShowMarkers);
                Chart.SetLineThickness(graphParameters.LineThickness);
                Chart.SetSeriesType(graphParameters.SeriesType);
                Chart.TurnOnAntialiasingIfPossible();
                Chart.InvalidateChart();
            });
        }

        public void ClearGraph()
        {
            Link?.RunBlocking(() =>
            {
                Chart.Clear(true);
            });
        }

        public void SetAxisYScale(double min, double max)
        {
            Link?.RunBlocking(() =>
            {
                Chart.AxisY.Minimum = min;
                Chart.AxisY.Maximum = max;
            });
        }

        #endregion

        /// <summary>
        /// Each subclass obtains its presenter from the factory here.
        /// </summary>
        public abstract void Reinitialize(IPresenterFactory factory);
    }
}
