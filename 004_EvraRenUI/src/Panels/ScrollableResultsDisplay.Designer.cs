using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FontMercury.Sharp;
using EvraRen.Domain.Computation.Expressions;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.LicenseManager;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Panels;
using EvraRen.Presenter.Panels.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Controls;
using ColorSetup = EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Dialogs;
using EvraRen.UI.Properties;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using Settings = EvraRen.UI.Base.Properties.Settings;

namespace EvraRen.UI.Panels
{
    public class ScrollableResultsDisplay : UserControl, IScrollableResultsDisplayView
    {
        #region UserControl Members

        private static readonly Dictionary<Type, Color> ResultItemColorSchemeMapper = new Dictionary<Type, Color>()
        {
            {
                typeof(PrimitiveGraphDataUnit), Color.LimeGreen
            },
            {
                typeof(MeasuredGraphDataUnit), Color.Orange
            },
            {
                typeof(ExpressionGraphDataUnit), Color.Red
            },
            {
                typeof(FilteredGraphDataUnit), Color.DeepSkyBlue
            },
        };

        private Lazy<GraphsPanelPresenter> _graphsPresenter;
        private Lazy<ScrollableResultsDisplayPresenter> _presenter;
        private ICursorManager _cursorManager;

        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        protected FlowLayoutPanel _panel;
        private Label _graphDataLbl;
        private Label _bar;
        private IconButton _helpBtn;

        public ScrollableResultsDisplay()
        {
            this.InitializeComponent();

            if (FormExtensions.IsInDesignMode())
            {
                return;
            }

            this.RegisterUiEvents();

            RegistrationManager.Instance.UiAccessChanged += this.RegistrationManager_UiAccessChanged;
            ColorSetup.ColorSetupFactory.SetControlColorSettings(this);
        }

        private int DisplayCount
        {
            get
            {
                return this._panel.Controls.Count;
            }
        }

        /// <summary>
        /// Releases the unmanaged Resources and optionally releases the managed Resources
        /// </summary>
        /// <param name="disposing">True to release both managed and unmanaged Resources; False to release only unmanaged Resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion

        #region IScrollableResultsDisplayView Members

        bool IView.Enabled
        {
            get
            {
                return base.Enabled;
            }

            set
            {
                base.Enabled = value;
            }
        }

        public ICursorManager CursorManager
        {
            get
            {
                return this._cursorManager ?? (this._cursorManager = new CursorManager(this));
            }
        }

        public WindowId Id { get; set; }

        public IUserInterfaceLink Link { get; set; }

        public bool VetoWindowClose { get; set; }

        public FlowLayoutPanel ContainerPanel
        {
            get
            {
                return this._panel;
            }
        }

        public void Reinitialize(IPresenterFactory factory)
        {
            this._presenter = factory.CreatePresenter<ScrollableResultsDisplayPresenter>();
            this._graphsPresenter = (factory.GetPresenter<GraphsPanelPresenter>() ?? factory.CreatePresenter<GraphsPanelPresenter>());
        }

        public void ReleaseResources()
        {
            RegistrationManager.Instance.UiAccessChanged -= this.RegistrationManager_UiAccessChanged;
        }

        public Dictionary<string, bool> GetVisibilityFlags()
        {
            var flags = new Dictionary<string, bool>();

            foreach (ScrollableResultItem item in this._panel.Controls)
            {
                flags.Add(item.Title, item.Shown);
            }

            return flags;
        }

        public void SetDisplayedData(GraphFrameData graphDataMm, bool renamedOnly)
        {
            if (graphDataMm == null)
            {
                throw new ArgumentNullException(nameof(graphDataMm));
            }

            this.Link?.RunBlocking(
                () =>
                {
                    var graphData = graphDataMm.GetAllEnabledGraphDataUnits();

                    var settings = SettingsLocator.Instance.GetSettings<HiddenSettings>();
                    graphData = settings.GraphDataVisualAlarmStorage.ReorderGraphData(graphData);

                    this.SuspendLayout();
                    if (this.DisplayCount > graphData.Length)
                    {
                        this.ReorderDisplays(graphData);
                        this.PrepareDisplays(graphData);
                    }
                    else
                    {
                        this.PrepareDisplays(graphData);
                        this.ReorderDisplays(graphData);
                    }

                    this.ResumeLayout(true);

                    for (var index = 0; index < graphData.Length; ++index)
                    {
                        var dataUnit = graphData[index];

                        this.AutoHideFilteredValue(index, dataUnit);
                        this.SetBackColor(index, dataUnit);
                        this.SetResultItemData(index, graphData, !renamedOnly);
                        this.SetToolTip(index, dataUnit);
                    }
                });
        }

        public void RefreshAssociatedServices(GraphFrameData graphDataMm)
        {
            this.Link?.RunBlocking(
                () =>
                {
                    var graphData = graphDataMm.GetAllEnabledGraphDataUnits();

                    var settings = SettingsLocator.Instance.GetSettings<HiddenSettings>();
                    graphData = settings.GraphDataVisualAlarmStorage.ReorderGraphData(graphData);

                    for (var index = 0; index < graphData.Length; ++index)
                    {
                        this.SetToolTip(index, graphData[index]);
                    }
                });
        }

        public void SetButtonsEnabled(bool enabled)
        {
            this.Link?.RunBlocking(
                () =>
                {
                    foreach (ScrollableResultItem resultItem in this._panel.Controls)
                    {
                        resultItem.SetButtonsEnabled(enabled);
                    }
                });
        }
        #endregion

        #region Utility Methods

        private void RegisterUiEvents()
        {
            this._helpBtn.Click += (s, e) =>
            {
                using (var dialog = new GraphDataInfoDialog())
                {
                    dialog.ShowDialog();
                }
            };
        }

        private void PrepareDisplays(GraphDataUnitBase[] graphData)
        {
            while (this.DisplayCount < graphData.Length)
            {
                this.CreateNewResultItem();
            }

            while (this.DisplayCount > graphData.Length)
            {
                this.RemoveResultItem(graphData);
            }
        }

        private void ReorderDisplays(GraphDataUnitBase[] graphData)
        {
            if (this.DisplayCount < graphData.Length)
            {
                throw new InvalidOperationException("Call PrepareDisplays() first!");
            }

            var fromEnd = this.DisplayCount == graphData.Length;

            var start = fromEnd ? graphData.Length - 1 : 0;
            for (var index = start; fromEnd ? index >= 0 : index < graphData.Length; index += fromEnd ? -1 : 1)
            {
                var seriesName = graphData[index].SeriesName;

                foreach (ScrollableResultItem displayControl in this._panel.Controls)
                {
                    if (displayControl.Title == seriesName)
                    {
                        this._panel.Controls.SetChildIndex(displayControl, index);
                        break;
                    }
                }
            } // for
        }

        private void CreateNewResultItem()
        {
            var resultItem = new ScrollableResultItem();
            resultItem.SetSettingsVisible(!(RegistrationManager.Instance.IsUiAccessRestricted && !Settings.Default.SystemParameters.RestrictedAccessParameters.ShowAllPrimitivesInRestrictedMode));
            resultItem.AliasChanged += this.ScrollableResultsItem_AliasChanged;
            resultItem.ShownChanged += this.ScrollableResultsItem_ShownChanged;
            resultItem.SettingsClick += this.ScrollableResultsItem_SettingsClick;

            this._panel.Controls.Add(resultItem);
            resultItem.Dock = DockStyle.Top;
            this._panel.Dock = DockStyle.Fill;
        }

        private void RemoveResultItem(GraphDataUnitBase[] graphData)
        {
            var lastItemIndex = this.DisplayCount - 1;
            var lastDisplayControl = this._panel.Controls[lastItemIndex];

            this.AutoShowNonFilteredValue(lastItemIndex, graphData);
            lastDisplayControl.Dispose();
        }

        private void AutoHideFilteredValue(
            int index,
            GraphDataUnitBase dataUnit)
        {
            if (!(dataUnit is FilteredGraphDataUnit filteredData))
            {
                return; // not a derived value
            }

            if (filteredData.Source.SeriesIdentifier is MeasuredGraphDataSeriesIdentifier measSeries &&
                measSeries.Type == MeasuredQuantityType.TestingMachineStressMPa)
            {
                return; // no filtering for pressures
            }

            if (((ScrollableResultItem)this._panel.Controls[index]).Title == dataUnit.SeriesName)
            {
                return; // we're where we need to be
            }

            foreach (ScrollableResultItem item in this._panel.Controls)
            {
                if (item.Title == filteredData.Source.SeriesName)
                {
                    item.Shown = false;
                    return;
                }
            }
        }

        private void AutoShowNonFilteredValue(int index, GraphDataUnitBase[] graphData)
        {
            if (!(((ScrollableResultItem)this._panel.Controls[index]).Tag is FilteredGraphDataUnit dataUnit))
            {
                return; // not a derived value
            }

            foreach (FilteredGraphDataUnit unit in graphData.OfType<FilteredGraphDataUnit>())
            {
                if (unit.Source.SeriesName == dataUnit.SeriesName)
                {
                    return; // there is another filtered result
                }
            }

            foreach (ScrollableResultItem item in this._panel.Controls)
            {
                if (item.Title == dataUnit.Source.SeriesName)
                {
                    item.Shown = true;
                    return;
                }
            }
        }

        private void SetBackColor(int index, GraphDataUnitBase dataUnit)
        {
            var resultItem = (ScrollableResultItem)this._panel.Controls[index];

            var settings = SettingsLocator.Instance.GetSettings<HiddenSettings>();
            var color = settings.GraphDataVisualAlarmStorage.GetColor(dataUnit);
            resultItem.BackColor = !color.IsEmpty ? color : this.BackColor;
        }

        private void SetResultItemData(int index, GraphDataUnitBase[] allDataUnits, bool resetShownIfDifferent)
        {
            var resultItem = (ScrollableResultItem)this._panel.Controls[index];
            var dataUnit = allDataUnits[index];
            if (resultItem.Title != dataUnit.SeriesName && resetShownIfDifferent)
            {
                this.AutoShowNonFilteredValue(index, allDataUnits);
                resultItem.Shown = true;
            }

            resultItem.Tag = dataUnit;
            resultItem.Title = dataUnit.SeriesName;
            resultItem.OriginalName = dataUnit.SeriesIdentifier.OriginalName;
            resultItem.SetBoxColor(ResultItemColorSchemeMapper[dataUnit.GetType()]);
            resultItem.Dock = DockStyle.Top;

            var expressionGraphData = dataUnit as ExpressionGraphDataUnit;
            if (!string.IsNullOrEmpty(expressionGraphData?.ErrorMessage))
            {
                resultItem.SetError(expressionGraphData.ErrorMessage);
            }
            else
            {
                resultItem.SetValue(dataUnit.DataValue);
            }
        }

        private void SetToolTip(int index, GraphDataUnitBase dataUnit)
        {
            if (this._presenter.Value.IsRecordingRunning)
            {
                return;
            }

            var serviceNames = this._presenter.Value.GetAssociatedServiceNames(dataUnit.SeriesName);
            var alarmValues = new string[0];
            var settings = SettingsLocator.Instance.GetSettings<HiddenSettings>();
            var alarmParam = settings.GraphDataVisualAlarmStorage.VisualAlarms.FirstOrDefault(
                                         alarm => alarm.SeriesIdentifier == dataUnit.SeriesIdentifier);
            if (alarmParam != null && alarmParam.AlarmEnabled)
            {
                var alarmingValue = string.Format(UiStrings.alarmingValueStr, alarmParam.AlarmingValueThreshold.ToStringInUi());
                var criticalValue = string.Format(UiStrings.criticalValueStr, alarmParam.CriticalValueThreshold.ToStringInUi());

                alarmValues = new[]
                {
                    alarmingValue,
                    criticalValue,
                };
            }

            ((ScrollableResultItem)this._panel.Controls[index]).SetSettingsTooltip(
                serviceNames,
                alarmValues);
        }

        private void ScrollableResultsItem_AliasChanged(object sender, AliasChangedEventArgs e)
        {
            this.Link.RunEventHandler(delegate
                                          {
                                              if (e.Alias.Any(ch => ValueExpression.AllReservedCharacters.Contains(ch)))
                                              {
                                                  MessageBox.Show(
                                                      string.Format(EvraRen.UI.Controls.Properties.UiControlsStrings.genericNameChangedErrorStr, e.Alias, ValueExpression.AllReservedCharactersAsUiString),
                                                      EvraRen.UI.Controls.Properties.UiControlsStrings.errorStr,
                                                      MessageBoxButtons.OK,
                                                      MessageBoxIcon.Error);
                                              }
                                              else
                                              {
                                                  var item = (ScrollableResultItem)sender;
                                                  var dataUnit = (GraphDataUnitBase)item.Tag;
                                              
                                                  this._graphsPresenter.Value.UpdateSeriesAlias(dataUnit.SeriesIdentifier, e.Alias);
                                              }
                                          });
        }

        private void ScrollableResultsItem_ShownChanged(object sender, EventArgs e)
        {
            this.Link.RunEventHandler(
                () =>
                    {
                        var visibilityFlags = this.GetVisibilityFlags();
                        this._graphsPresenter.Value.UpdateSeriesVisibility(
                            visibilityFlags,
                            true);
                    });
        }

        private void ScrollableResultsItem_SettingsClick(object sender, EventArgs e)
        {
            this.Link.RunEventHandler(
               () =>
               {
                    var settings = SettingsLocator.Instance.GetSettings<HiddenSettings>();
                    GraphDataVisualAlarmStorage temporaryCopy = (GraphDataVisualAlarmStorage)settings.GraphDataVisualAlarmStorage.Clone();
                    var allDataUnits = this._presenter.Value.GetAvailableGraphData();
                    temporaryCopy.Populate(allDataUnits);

                    if (this._presenter.Value.IoServices.Count > 0)
                    {
                        this._presenter.Value.UpdateAvailableOutputValues();
                    }

                    this._presenter.Value.ShowGraphDataSettingsDialog(allDataUnits, temporaryCopy);
                    settings.GraphDataVisualAlarmStorage.CullDefaultsAndMerge(temporaryCopy);

                    allDataUnits = settings.GraphDataVisualAlarmStorage.ReorderGraphData(allDataUnits);
                    this.SuspendLayout();
                    this.ReorderDisplays(allDataUnits);
                    this.ResumeLayout();

                    for (int index = 0; index < allDataUnits.Length; ++index)
                    {
                        var dataUnit = allDataUnits[index];
                        this.SetBackColor(index, dataUnit);
                        this.SetToolTip(index, dataUnit);
                    }
               });
        }

        private void RegistrationManager_UiAccessChanged(object sender, EventArgs e)
        {
            foreach (ScrollableResultItem resultItem in this._panel.Controls)
            {
                resultItem.SetSettingsVisible(!(RegistrationManager.Instance.IsUiAccessRestricted && !Settings.Default.SystemParameters.RestrictedAccessParameters.ShowAllPrimitivesInRestrictedMode));
            }
        }

        #endregion

        #region Component Designer generated code

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ScrollableResultsDisplay));
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this._helpBtn = new IconButton();
            this._bar = new Label();
            this._graphDataLbl = new Label();
            this._panel = new FlowLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this._helpBtn, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._bar, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this._graphDataLbl, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._panel, 0, 2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _helpBtn
            // 
            resources.ApplyResources(this._helpBtn, "_helpBtn");
            this._helpBtn.IconChar = IconChar.QuestionCircle;
            this._helpBtn.IconColor = Color.Black;
            this._helpBtn.IconFont = IconFont.Auto;
            this._helpBtn.IconSize = 18;
            this._helpBtn.Name = "_helpBtn";
            this._helpBtn.RealText = "";
            this.tableLayoutPanel1.SetRowSpan(this._helpBtn, 2);
            this._helpBtn.Tag = "GraphButton";
            this._helpBtn.UseVisualStyleBackColor = true;
            // 
            // _bar
            // 
            resources.ApplyResources(this._bar, "_bar");
            this._bar.BorderStyle = BorderStyle.Fixed3D;
            this._bar.Name = "_bar";
            // 
            // _graphDataLbl
            // 
            resources.ApplyResources(this._graphDataLbl, "_graphDataLbl");
            this._graphDataLbl.Name = "_graphDataLbl";
            // 
            // _panel
            // 
            resources.ApplyResources(this._panel, "_panel");
            this.tableLayoutPanel1.SetColumnSpan(this._panel, 2);
            this._panel.Name = "_panel";
            // 
            // ScrollableResultsDisplay
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.ButtonHighlight;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ScrollableResultsDisplay";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
