/*
 * A right-click menu for a graph panel that builds its items from enum values and turns clicks
 * into events or direct chart changes. The constructor lays out the items and hooks the
 * ItemClicked handler, except in design mode. That handler routes each click by the type of the
 * item's Tag. Action values raise plain or checked-state events for the owner, series types raise
 * SeriesTypeChanged, and annotation types update the active graph's properties and show or hide
 * the matching chart overlay. The two public Update methods work the other way round, setting
 * check marks from stored graph parameters and annotation properties.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using EvraRen.UI.Base.Controls.ContextMenus;
using EvraRen.LicenseManager;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.GraphPresets;
using EvraRen.Utilities;
using EvraRen.UI.Charts;
using EvraRen.UI.Panels;

namespace EvraRen.UI.Controls
{
    internal class GraphsPanelContextMenu : AggregatedEnumMenuBase
    {
        #region Private Variables
        
        /// <summary>
        /// Read again on every annotation click rather than cached, so annotation toggles always
        /// act on whichever chart the provider reports as active at that moment.
        /// </summary>
        private readonly IActiveGraphProvider _activeGraphProvider;

        #endregion

        #region Constructor

        public GraphsPanelContextMenu(IActiveGraphProvider activeGraphProvider)
            : base(false)
        {
            // The null check runs before the design-mode return, so even the designer path needs a
            // non-null provider.
            _activeGraphProvider = activeGraphProvider ?? throw new ArgumentNullException(nameof(activeGraphProvider));

            //Return from here if form is being Designed, Else InitializeMenu throws exceptions.
            if (FormExtensions.IsInDesignMode())
                return;

            // Items must exist before clicks are wired up; in design mode both steps are skipped,
            // leaving an empty menu with no click handling.
            InitializeMenu();
            RegisterUiEvents();
        }

        #endregion

        #region Private Functions

        #region Initializing
        
        /// <summary>
        /// Top-level order is copy, save, separator, the optional custom-series item, configurator,
        /// separator, then the two submenus and the two checkable toggles.
        /// </summary>
        private void InitializeMenu()
        {
            AddNewMenuItem(GraphsPanelContextMenuActionType.CopyGraphToClipboard);
            AddNewMenuItem(GraphsPanelContextMenuActionType.SaveGraphAs);
            AddNewSeparator();

            // The license feature is read once here, so a later change in licensing does not add
            // or remove the custom-series item from an existing menu.
            if (RegistrationManager.Instance.CurrentMapper.GetFeatureBool(LicensedFeature.CustomEvents))
                AddNewMenuItem(GraphsPanelContextMenuActionType.ConfigureCustomSeries);

            AddNewMenuItem(GraphsPanelContextMenuActionType.GraphConfigurator);
            AddNewSeparator();

            // The submenu header is tagged with a submenu value, which the click handler ignores;
            // its children are the items the handler expects to carry SeriesType values.
            var graphTypeSubmenu = AddNewMenuItem(GraphsPanelContextMenuSubmenuType.GraphType);
            AddNewMenuItems<SeriesType>(graphTypeSubmenu.DropDownItems);

            var graphAnnotationsSubmenu = AddNewMenuItem(GraphsPanelContextMenuSubmenuType.GraphAnnotations);
            AddNewMenuItems<AnnotationType>(graphAnnotationsSubmenu.DropDownItems);

            AddNewMenuItem(GraphsPanelContextMenuActionType.ShowMarkers);
            AddNewMenuItem(GraphsPanelContextMenuActionType.AdjustAxisRanges);
        }

        private void RegisterUiEvents()
        {
            ItemClicked += ContextMenuStrip_ItemClicked;
        }

        #endregion

        #region Events

        /// <summary>
        /// This event is raised when the copy to clipboard action has been clicked.
        /// </summary>
        public event EventHandler CopyToClipboardClicked;

        /// <summary>
        /// This event is raised when the save to file action has been clicked.
        /// </summary>
        public event EventHandler SaveToFileClicked;

        /// <summary>
        /// This event is raised when the configure custom series action has been clicked.
        /// </summary>
        public event EventHandler ConfigureCustomSeriesClicked;

        /// <summary>
        /// This event is raised when the show graph configurator action has been clicked.
        /// </summary>
        public event EventHandler ShowGraphConfiguratorClicked;

        /// <summary>
        /// This event is raised when the series type action has been clicked.
        /// </summary>
        public event EventHandler<SeriesTypeChangedEventArgs> SeriesTypeChanged;
        
        /// <summary>
        /// This event is raised when the show markers action has been clicked.
        /// </summary>
        public event EventHandler<MenuItemCheckedChangedEventArgs> ShowMarkersChanged;

        /// <summary>
        /// This event is raised when the adjust axis ranges action has been clicked.
        /// </summary>
        public event EventHandler<MenuItemCheckedChangedEventArgs> AdjustAxisRangesChanged;

        #endregion

        #region Private Event Handlers

        /// <summary>
        /// Items are routed by the runtime type of their Tag, so every item added in InitializeMenu
        /// needs a Tag of one of the handled enum types.
        /// </summary>
        private void ContextMenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            //Cancel any action if the menu is disabled
            if (!Enabled)
                return;

            // Clicks on anything other than a menu item, such as separators, are dropped here.
            if (!(e.ClickedItem is ToolStripMenuItem item))
                return;

            switch (item.Tag)
            {
                case GraphsPanelContextMenuActionType actionType:
                    GraphsPanelContextMenuActionTypeChanged(item);
                    break;
                // Only the event is raised; this handler does not change any check mark for series
                // types.
                case SeriesType seriesType:
                    SeriesTypeChanged?.Invoke(this, new SeriesTypeChangedEventArgs(seriesType));
                    break;
                case AnnotationType annotationType:
                    GraphsPanelContextMenuAnnotationTypeChanged(item);
                    break;
                default:
                    // Clicks on submenu headers fall through silently; any other Tag, including
                    // null, throws because it matches none of the known enum types.
                    if (!(item.Tag is GraphsPanelContextMenuSubmenuType submenuType))
                        throw new InvalidEnumArgumentException("Unknown menu type.");

                    break;
            }
        }

        /// <summary>
        /// The menu is closed first, so subscribers run after it has been dismissed.
        /// </summary>
        private void GraphsPanelContextMenuActionTypeChanged(ToolStripMenuItem item)
        {
            Close();
            
            switch ((GraphsPanelContextMenuActionType)item.Tag)
            {
                // Checkable toggles flip their own state and report the new value; for example, an
                // unchecked Show Markers item becomes checked and the event carries true.
                case GraphsPanelContextMenuActionType.ShowMarkers:
                    item.Checked = !item.Checked;
                    ShowMarkersChanged?.Invoke(this, new MenuItemCheckedChangedEventArgs(item.Checked));
                    break;
                case GraphsPanelContextMenuActionType.CopyGraphToClipboard:
                    CopyToClipboardClicked?.Invoke(this, EventArgs.Empty);
                    break;
                case GraphsPanelContextMenuActionType.SaveGraphAs:
                    SaveToFileClicked?.Invoke(this, EventArgs.Empty);
                    break;
                case GraphsPanelContextMenuActionType.ConfigureCustomSeries:
                    ConfigureCustomSeriesClicked?.Invoke(this, EventArgs.Empty);
                    break;
                case GraphsPanelContextMenuActionType.GraphConfigurator:
                    ShowGraphConfiguratorClicked?.Invoke(this, EventArgs.Empty);
                    break;
                case GraphsPanelContextMenuActionType.AdjustAxisRanges:
                    item.Checked = !item.Checked;
                    AdjustAxisRangesChanged?.Invoke(this, new MenuItemCheckedChangedEventArgs(item.Checked));
                    break;
                // None, or any action value not listed above, reaches here and throws.
                default:
                    throw new InvalidOperationException("GraphsPanelContextMenu - GraphsPanelContextMenuActionType");
            }
        }

        /// <summary>
        /// Keeps the menu check, the properties object and the chart overlay in step for one
        /// annotation type per click.
        /// </summary>
        private void GraphsPanelContextMenuAnnotationTypeChanged(ToolStripMenuItem item)
        {
            var chart = _activeGraphProvider.ActiveGraph;
            var properties = _activeGraphProvider.ActiveGraphProperties;

            // With no active chart or properties, the click does nothing and the check mark is
            // left unchanged.
            if (chart == null || properties == null)
                return;

            // The check is flipped before the switch so each case reads the new state and copies
            // it into the properties and the chart.
            item.Checked = !item.Checked;
            // Values outside the five cases below have no branch; they still flip the check and
            // reach the redraw.
            switch ((AnnotationType)item.Tag)
            {
                case AnnotationType.YAxisMinimum:
                    properties.SeriesMinimum.Enabled = item.Checked;

                    if (item.Checked)
                        chart.ShowSeriesMinY(properties.SeriesMinimum.Label);
                    else
                        chart.HideSeriesMinY();

                    break;
                case AnnotationType.YAxisMaximum:
                    properties.SeriesMaximum.Enabled = item.Checked;

                    if (item.Checked)
                        chart.ShowSeriesMaxY(properties.SeriesMaximum.Label);
                    else
                        chart.HideSeriesMaxY();

                    break;
                case AnnotationType.LinearRegression:
                    properties.LinearRegression.Enabled = item.Checked;
                    
                    if (item.Checked)
                        ShowLinRegerssionLine(chart, properties.LinearRegression);
                    else
                        chart.HideLinearRegressionLine();

                    break;
                // The yield-strength flag is stored on the linear-regression properties, not on an
                // object of its own.
                case AnnotationType.YieldStrengthAnalysis:
                    properties.LinearRegression.EnableYieldStrengthAnalysis = item.Checked;

                    if (item.Checked)
                        ShowYieldStrength(chart, properties.LinearRegression);
                    else
                        chart.HideYieldStrength();

                    break;
                case AnnotationType.UserDefinedAnnotation:
                    var userDefinedAnnotation = properties.UserDefinedAnnotation;
                    userDefinedAnnotation.Enabled = item.Checked;

                    if (item.Checked)
                        chart.ShowLineAnnotation(userDefinedAnnotation.Label, userDefinedAnnotation.Position, userDefinedAnnotation.XAxisSelectedNotY);
                    else
                        chart.HideLineAnnotation();

                    break;
            }

            // A single redraw after whichever case ran makes the show or hide visible.
            chart.InvalidateChart();
        }

        /// <summary>
        /// Chooses between the two chart overloads. In DataRange mode it passes both ends of the
        /// range, with the maximum converted to double. In any other mode it passes only the
        /// minimum.
        /// </summary>
        private static void ShowLinRegerssionLine(IDataPointSeriesChart chart, LinearRegressionAnnotation annotation)
        {
            var minValue = annotation.MinValue;
            var label = annotation.Label;
            var slopeFactor = annotation.SlopeFactor;
            var xAxisSelectedNotY = annotation.XAxisSelectedNotY;
            var isRelative = annotation.IsRelative;

            if (annotation.Mode == LinearRegressionComputationalMode.DataRange)
            {
                var maxValue = annotation.MaxValue.ConvertTo<double>();
                chart.ShowLinearRegressionLine(label, slopeFactor, minValue, maxValue, isRelative, xAxisSelectedNotY);
            }
            else
            {
                chart.ShowLinearRegressionLine(label, slopeFactor, minValue, isRelative, xAxisSelectedNotY);
            }
        }

        /// <summary>
        /// Follows the same mode split as the regression line: DataRange mode passes minimum and
        /// maximum, while any other mode passes only the minimum with the relative and axis flags.
        /// </summary>
        private static void ShowYieldStrength(IDataPointSeriesChart chart, LinearRegressionAnnotation annotation)
        {
            var min = annotation.MinValue;

            if (annotation.Mode == LinearRegressionComputationalMode.DataRange)
            {
                var max = annotation.MaxValue.ConvertTo<double>();
                chart.ShowYieldStrength(min, max, annotation.IsRelative, annotation.XAxisSelectedNotY);
            }
            else
            {
                chart.ShowYieldStrength(min, annotation.IsRelative, annotation.XAxisSelectedNotY);
            }
        }

        #endregion

        #endregion

        #region Public Functions

        /// <summary>
        /// Builds a flag set of the checkable actions, starting from None, and hands it to the base
        /// class together with the current series type.
        /// </summary>
        public void UpdateGraphContextMenu(GraphParameters parameters)
        {
            if (parameters == null)
                throw new ArgumentNullException(nameof(parameters));

            // Example: ShowMarkers true and AdjustAxisRanges false gives items equal to
            // ShowMarkers alone.
            var items = GraphsPanelContextMenuActionType.None;
            if (parameters.ShowMarkers) { items |= GraphsPanelContextMenuActionType.ShowMarkers; }
            if (parameters.AdjustAxisRanges) { items |= GraphsPanelContextMenuActionType.AdjustAxisRanges; }
            ExclusiveSetMenuItemsChecked(items, true);
            // Here the series type is passed as a single value with false, while the action flags
            // above were passed with true.
            ExclusiveSetMenuItemsChecked(parameters.SeriesType, false);
        }

        /// <summary>
        /// Mirrors the stored annotation state into the annotation submenu. It gathers one flag per
        /// enabled annotation and passes the combined set to the base class.
        /// </summary>
        public void UpdateAnnotationSubContextMenu(GraphProperties annotations)
        {
            if (annotations == null)
                throw new ArgumentNullException(nameof(annotations));
            
            // Example: only the minimum and linear regression enabled gives YAxisMinimum plus
            // LinearRegression; yield strength is read from the regression properties.
            var subItems = AnnotationType.None;
            if (annotations.SeriesMinimum.Enabled) { subItems |= AnnotationType.YAxisMinimum; }
            if (annotations.SeriesMaximum.Enabled) { subItems |= AnnotationType.YAxisMaximum; }
            if (annotations.LinearRegression.Enabled) { subItems |= AnnotationType.LinearRegression; }
            if (annotations.LinearRegression.EnableYieldStrengthAnalysis) { subItems |= AnnotationType.YieldStrengthAnalysis; }
            if (annotations.UserDefinedAnnotation.Enabled) { subItems |= AnnotationType.UserDefinedAnnotation; }
            ExclusiveSetMenuItemsChecked(subItems, true);
        }

        #endregion
    }

    /// <summary>
    /// Carries the series type chosen in the Graph Type submenu to SeriesTypeChanged subscribers.
    /// </summary>
    internal class SeriesTypeChangedEventArgs : EventArgs
    {
        #region Constructor

        public SeriesTypeChangedEventArgs(SeriesType seriesType)
        {
            SeriesType = seriesType;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The SeriesType.
        /// </summary>
        public SeriesType SeriesType { get; }

        #endregion
    }

    /// <summary>
    /// Carries the state a toggle item holds after the click has flipped it, not the state it had
    /// before.
    /// </summary>
    internal class MenuItemCheckedChangedEventArgs : EventArgs
    {
        #region Constructor

        public MenuItemCheckedChangedEventArgs(bool isChecked)
        {
            Checked = isChecked;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The checked state of the ContextMenu item.
        /// </summary>
        public bool Checked { get; }

        #endregion
    }
}
