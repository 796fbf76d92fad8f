/*
 * Dialog view for editing per-service output values, per-series visual alarm parameters and, when
 * licensed, trigger settings, each on its own tab. InitializeUi binds the two list boxes. A
 * selection in either list puts the matching storage object into the property grid beside it, so
 * edits change the objects held by the storages. On closing, a visible triggers tab is validated
 * and the outcome is published through VetoWindowClose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.IO;
using EvraRen.LicenseManager;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Dialogs.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;

namespace EvraRen.UI.Dialogs
{
    public partial class GraphDataSettingsDialog : Form, IGraphDataSettingsView
    {
        private ICursorManager _cursorManager;
        private IoServiceOutputValuesStorage _serviceOutputValueStorage;
        private GraphDataVisualAlarmStorage _visualAlarmStorage;

        public GraphDataSettingsDialog()
        {
            InitializeComponent();

            Icon = RegistrationManager.Instance.CurrentMapper.MainWindowIcon;
            RegisterUiEvents();
            // The triggers tab is hidden by its text when the license lacks the TriggerHardware
            // feature; the closing handler checks the same text to decide whether trigger
            // validation runs.
            SetGuiBasedOnLicense(RegistrationManager.Instance.CurrentMapper);
            ColorSetupFactory.SetFormColorSettings(this);
        }

        private void RegisterUiEvents()
        {
            FormClosing += new FormClosingEventHandler(GraphDataSettingsDialog_FormClosing);
            _serviceListBox.SelectedIndexChanged += new EventHandler(ServiceListBox_SelectedIndexChanged);
            _seriesListBox.SelectedIndexChanged += new EventHandler(SeriesListBox_SelectedIndexChanged);
            _tabControl.SelectedIndexChanged += new EventHandler(TabControl_SelectedIndexChanged);
        }

        private void SetGuiBasedOnLicense(ILicenseMapper mapper)
        {
            if (mapper.GetFeatureBool(LicensedFeature.TriggerHardware) == false)
            {
                _tabControl.HideTabPageByText(_triggersTab.Text);
            }
        }

        public void InitializeUi(IReadOnlyCollection<IService> services, IoServiceOutputValuesStorage valueStorage, IReadOnlyCollection<GraphDataUnitBase> graphData, GraphDataVisualAlarmStorage alarmStorage)
        {
            // Both storages are stored first because SetSelectedService and SetSelectedSeries read
            // them.
            _serviceOutputValueStorage = valueStorage;
            _visualAlarmStorage = alarmStorage;

            if (services.Count > 0)
            {
                // Services whose description contains "API Adapter" are left out. If every service
                // matches, the list is bound empty, SelectedItem is null and the grid stays blank,
                // while the table stays enabled and no warning is shown.
                List<IService> servicesWithoutAdapters = services.Where(service => !service.Description.Contains("API Adapter")).ToList();
                _serviceListBox.DataSource = servicesWithoutAdapters;
                SetSelectedService(_serviceListBox.SelectedItem as IService);
            }
            else
            {
                // With no services at all the output table is disabled and the warning label is
                // re-evaluated, which shows it if the output values tab is currently selected.
                _outputValuesTable.Enabled = false;
                UpdateWarningLblVisible();
            }

            if (graphData.Count > 0)
            {
                // One identifier per graph data unit, in the given order; the matching alarm is
                // looked up on each selection.
                GraphDataSeriesIdentifier[] identifierArray = graphData.Select(item => item.SeriesIdentifier).ToArray();
                _seriesListBox.DataSource = identifierArray;
                SetSelectedSeries(_seriesListBox.SelectedItem as GraphDataSeriesIdentifier);
            }
        }

        public EnhancedDialogResult ShowModal()
        {
            return (EnhancedDialogResult)ShowDialog();
        }

        public ICursorManager CursorManager
        {
            get
            {
                // Created on first access and reused afterwards.
                return _cursorManager ?? (_cursorManager = new CursorManager(this));
            }
        }

        public WindowId Id
        {
            get;
            set;
        }

        public IUserInterfaceLink Link
        {
            get;
            set;
        }

        public bool VetoWindowClose
        {
            get;
            set;
        }

        public void Reinitialize(IPresenterFactory factory)
        {
        }

        public void ReleaseResources()
        {
        }

        void IWindowView.Close()
        {
            Close();
        }

        void IWindowView.Hide()
        {
            Hide();
        }

        void IWindowView.Activate()
        {
            Activate();
        }

        bool IView.Enabled
        {
            get
            {
                return Enabled;
            }
            set
            {
                Enabled = value;
            }
        }

        private void GraphDataSettingsDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Validation runs only when the triggers tab exists and is visible, so it is skipped
            // when the license hid it. The tab is selected before ValidateAndCommit runs, and a
            // failed validation sets VetoWindowClose to true; e.Cancel is left unchanged.
            if (_tabControl.TabPageExistsAndIsVisible(_triggersTab.Text))
            {
                _tabControl.SelectedTab = _triggersTab;
                VetoWindowClose = !_triggersPanel.ValidateAndCommit();
            }
        }

        private void ServiceListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            IService item = _serviceListBox.SelectedItem as IService;
            SetSelectedService(item);
        }

        private void SeriesListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            GraphDataSeriesIdentifier item = _seriesListBox.SelectedItem as GraphDataSeriesIdentifier;
            SetSelectedSeries(item);
        }

        private void TabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateWarningLblVisible();
        }

        private void SetSelectedService(IService service)
        {
            if (service != null)
            {
                // A null service leaves the grid showing its previous object.
                _servicesPropertyGrid.SelectedObject = _serviceOutputValueStorage.GetOutputValues(service.Id);
            }
        }

        private void SetSelectedSeries(GraphDataSeriesIdentifier identifier)
        {
            if (identifier != null)
            {
                // Single needs exactly one alarm per identifier, compared with ==; no match or
                // several matches throw InvalidOperationException.
                VisualAlarmParameters selectedObject = _visualAlarmStorage.VisualAlarms.Single(item => item.SeriesIdentifier == identifier);

                _seriesPropertyGrid.SelectedObject = selectedObject;
            }
        }

        private void UpdateWarningLblVisible()
        {
            // Example: with no services and the output tab selected this gives true; switching to
            // another tab gives false through the tab change handler.
            _ioServiceWarningLbl.Visible = !_outputValuesTable.Enabled && _tabControl.SelectedTab == _outputValuesTab;
        }
    }
}
