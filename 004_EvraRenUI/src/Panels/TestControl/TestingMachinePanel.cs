/*
 * Shows the machine name and its force, position and extension readings as label text, for a
 * presenter created through Reinitialize. Updates from the presenter pass through
 * Link.RunBlocking. Before Link is set, name and enabled-state updates are dropped. Sensor data is
 * written directly instead, which lets the constructor fill the rows. A missing reading is shown
 * as a dash.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using EvraRen.Domain.Testers;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Panels;
using EvraRen.Presenter.Panels.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Properties;
using EvraRen.Utilities;

namespace EvraRen.UI.Panels.TestControl
{
    /// <summary>
    /// The testing machine of the main window: its name and its last force, position and extension readings.
    /// </summary>
    public class TestingMachinePanel : UserControl, ITestingMachinePanelView
    {
        /// <summary>
        /// Created by the factory in Reinitialize; the panel itself never reads it.
        /// </summary>
        private Lazy<TestingMachinePanelPresenter> _presenter;
        private ICursorManager _cursorManager;
        private readonly Label _nameLbl;
        private readonly Label _forceLbl;
        private readonly Label _positionLbl;
        private readonly Label _extensionLbl;

        public TestingMachinePanel()
        {
            _nameLbl = new Label { AutoSize = true, Text = UiStrings.testingMachineStr };
            _forceLbl = new Label { AutoSize = true };
            _positionLbl = new Label { AutoSize = true };
            _extensionLbl = new Label { AutoSize = true };
            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true };
            layout.Controls.Add(_nameLbl, 0, 0);
            // The name spans both columns and sits as a header above the caption and value rows.
            layout.SetColumnSpan(_nameLbl, 2);
            AddRow(layout, UiStrings.forceN, _forceLbl, 1);
            AddRow(layout, UiStrings.positionMm, _positionLbl, 2);
            AddRow(layout, UiStrings.extensionMm, _extensionLbl, 3);
            Controls.Add(layout);
            AutoSize = true;
            // Fills the value labels once with a default reading before any presenter is attached.
            // Link is still null here, so ShowSensorData sets the labels directly.
            ShowSensorData(new SensorData());

            if (!FormExtensions.IsInDesignMode())
            {
                ColorSetupFactory.SetControlColorSettings(this);
            }
        }

        private static void AddRow(TableLayoutPanel layout, string caption, Label value, int row)
        {
            layout.Controls.Add(new Label { Text = caption, AutoSize = true }, 0, row);
            layout.Controls.Add(value, 1, row);
        }

        /// <summary>
        /// A null reading gives "-"; any other value uses the program's UI number format.
        /// </summary>
        private static string Format(double? value) => value?.ToStringInUi() ?? "-";

        #region ITestingMachinePanelView Members

        public string TestingMachineName
        {
            // Without a Link the name is discarded, not stored for later.
            set => Link?.RunBlocking(() => _nameLbl.Text = value);
        }

        public void ShowSensorData(SensorData sensorData)
        {
            void Show()
            {
                _forceLbl.Text = Format(sensorData.ForceN);
                _positionLbl.Text = Format(sensorData.PositionMm);
                _extensionLbl.Text = Format(sensorData.ExtensionMm);
            }

            // Link is null during construction, so in that case the labels are set on the current
            // thread.
            if (Link == null)
                Show();
            else
                Link.RunBlocking(Show);
        }

        public void UiEnabled(bool enabled)
        {
            Link?.RunBlocking(() => Enabled = enabled);
        }

        #endregion

        #region IPanelView Members

        /// <summary>
        /// Created on first use and reused afterwards.
        /// </summary>
        public ICursorManager CursorManager => _cursorManager ?? (_cursorManager = new CursorManager(this));

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public WindowId Id { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IUserInterfaceLink Link { get; set; }

        [Browsable(false)]
        public bool VetoWindowClose { get; set; }

        /// <summary>
        /// Each call replaces the presenter with a new lazy one from the factory.
        /// </summary>
        public void Reinitialize(IPresenterFactory factory)
        {
            _presenter = factory.CreatePresenter<TestingMachinePanelPresenter>();
        }

        public void ReleaseResources() { }

        /// <summary>
        /// Explicit implementation that maps the view interface's Enabled onto the control's own
        /// property.
        /// </summary>
        bool IView.Enabled
        {
            get => Enabled;
            set => Enabled = value;
        }

        #endregion
    }
}
