/*
 * A user control that lists IO services with a coloured status circle per row and lets the user
 * add, edit, delete, start, stop and calibrate them through a lazily created presenter.
 * Reinitialize must run before any button, menu or mouse handler reads _presenter.Value.
 * UpdateUiServiceList must run before rows are painted, because it sizes the per-row flash flags
 * that GetCircleBrush indexes. A one-second timer only invalidates the list, so each repaint goes
 * through ListBox_DrawItem and GetCircleBrush to recolour the circles from current service state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Resources;
using EvraRen.Domain.DataTypes.IO;
using EvraRen.LicenseManager;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.Panels;
using EvraRen.Presenter.Base.Panels.Views;
using EvraRen.Presenter.Base.Services.IO;
using EvraRen.UI.Base.Properties;
using EvraRen.UI.Base.Wizards;
using EvraRen.UI.Controls;
using EvraRen.Utilities;

namespace EvraRen.UI.Base.Panels
{
    public partial class IoServicesPanel : UserControl, IOServicesPanelView
    {
        /// <summary>
        /// Gap in pixels above and left of each status circle, and between circle and text. For a
        /// 16-pixel row the circle is 12×12, drawn at (x+2, y+2).
        /// </summary>
        private const int CirclePadding = 2;

        /// <summary>
        /// Both icons are converted to bitmaps once here and reused on every start/stop button
        /// update.
        /// </summary>
        private readonly Bitmap _startIcon = UIBaseResources.playIcon.ToBitmap();
        private readonly Bitmap _stopIcon = UIBaseResources.stopIcon.ToBitmap();
        private BindingSource? _bindingSource;
        /// <summary>
        /// One flag per list row, with indices matching _serviceListBox.Items. It is recreated
        /// whenever the list is rebound. It records whether the row's last circle was the bright
        /// "sending" colour, so traffic makes the circle alternate on each timer repaint.
        /// </summary>
        private bool[] _lastColorIsSending = null!;
        /// <summary>
        /// Service whose tooltip was set most recently. The tooltip is reassigned only when the
        /// pointer moves onto a different service. It is reset to null when the pointer is over no
        /// item.
        /// </summary>
        private IService _lastHoveredService = null!;
        private Lazy<IoServicesPanelPresenter> _presenter = null!;
        /// <summary>
        /// Created on the first read of CursorManager and reused afterwards.
        /// </summary>
        private ICursorManager? _cursorManager;

        /// <summary>
        /// When false, edit requests from the edit button or double-click are ignored.
        /// ServiceListBox_MouseDown then handles every mouse button, not only the right one.
        /// </summary>
        [DefaultValue(true)]
        public bool EditationEnabled { get; set; } = true;

        public IoServicesPanel()
        {
            InitializeComponent();
            // In design mode the constructor returns here, so no handlers are wired and the
            // refresh timer never starts.
            if (FormExtensions.IsInDesignMode())
            {
                return;
            }
            RegisterUiEvents();

            _timer.Start();
        }

        [DefaultValue(true)]
        public bool ButtonsVisible
        {
            // Reports true only when all four buttons are visible; the setter shows or hides all
            // four together.
            get => _startStopService.Visible && _addService.Visible && _editService.Visible && _deleteService.Visible;
            set
            {
                _startStopService.Visible = _addService.Visible = _editService.Visible =
                    _deleteService.Visible = value;
            }
        }

        [DefaultValue(true)]
        public bool TitleVisible
        {
            get => _title.Visible;
            set => _title.Visible = value;
        }

        private void RegisterUiEvents()
        {
            _addService.Click += AddService;
            _editService.Click += EditSelectedService;
            _deleteService.Click += DeleteSelectedService;
            _serviceListBox.DrawItem += ListBox_DrawItem;
            _serviceListBox.SelectedIndexChanged += ServiceListBox_SelectedIndexChanged;
            _serviceListBox.MouseDown += ServiceListBox_MouseDown;
            _serviceListBox.MouseMove += ServiceListBox_MouseMove;
            _serviceListBox.MouseDoubleClick += ServiceListBox_MouseDoubleClick;
            _startStopService.Click += StartStopService_Click;
            _outputCalibrationToolStripMenuItem.Click += OutputCalibrationToolStripMenuItem_Click;

            // The tick only invalidates the list; the real recolouring happens during repaint.
            _timer.Tick += (s, e) => InvalidateUiServiceList();
        }

        public ICursorManager CursorManager => _cursorManager ?? (_cursorManager = new CursorManager(this));

        public WindowId Id { get; set; }
        public IUserInterfaceLink? Link { get; set; }
        public bool VetoWindowClose { get; set; }

        /// <summary>
        /// The factory returns a Lazy, so the presenter itself is built on the first access to
        /// Value.
        /// </summary>
        public void Reinitialize(IPresenterFactory factory)
        {
            _presenter = factory.CreatePresenter<IoServicesPanelPresenter>();
        }

        /// <summary>
        /// Disposes the current binding source and clears the field, so a second call does nothing.
        /// </summary>
        public void ReleaseResources()
        {
            if (_bindingSource != null)
            {
                _bindingSource.Dispose();
                _bindingSource = null;
            }
        }

        public void UpdateUiServiceList(IReadOnlyList<IService> services)
        {
            // Everything runs through Link, so nothing happens while Link is null. The flag array
            // is replaced before rebinding so its length always equals the new item count.
            Link?.RunBlocking(() =>
            {
                _lastColorIsSending = new bool[services.Count];
                ReleaseResources();
                _bindingSource = new BindingSource { DataSource = services };
                _serviceListBox.DataSource = _bindingSource;
                // Height fits every row plus 15 pixels and a horizontal scroll bar: three 13-pixel
                // rows with a 17-pixel bar give 39 + 15 + 17 = 71.
                _serviceListBox.Height = _serviceListBox.Items.Count * _serviceListBox.ItemHeight + 15 +
                                         SystemInformation.HorizontalScrollBarHeight;
                UpdateHorizontalExtent();
                UpdateStartStopButton();
            });
        }

        public void InvalidateUiServiceList()
        {
            _serviceListBox.Invalidate();
        }

        /// <summary>
        /// With an IService selected, the button text and icon show the opposite of the current
        /// running state. With no selection the button is disabled.
        /// </summary>
        public void UpdateStartStopButton()
        {
            Link?.RunBlocking(() =>
            {
                if (_serviceListBox.SelectedItem is IService service)
                {
                    _startStopService.Text = service.IsRunning ? UIBaseResources.stop : UIBaseResources.start;
                    _startStopService.Image = service.IsRunning ? _stopIcon : _startIcon;
                    _startStopService.Enabled = true;
                }
                else
                {
                    _startStopService.Enabled = false;
                }
            });
        }

        /// <summary>
        /// Options for API services that already exist are disabled, and the mobile option is also
        /// disabled when the license lacks that feature. If the chosen parameters clash with an
        /// existing service, the wizard reopens in edit-only mode. Cancelling there abandons the
        /// add.
        /// </summary>
        private void AddService(object sender, EventArgs e)
        {
            using (var wizard = new ServiceWizard())
            {
                wizard.Title = UIBaseResources.addIOService;
                if (_presenter.Value.IsApiServiceAlreadyPresent)
                {
                    wizard.DisableApiServiceOption();
                }

                if (_presenter.Value.IsApiAdapterServiceAlreadyPresent)
                {
                    wizard.DisableApiAdapterServiceOption();
                }

                if (_presenter.Value.IsApiMobileServiceAlreadyPresent)
                {
                    wizard.DisableApiMobileServiceOption();
                }

                if (!RegistrationManager.Instance.CurrentMapper.GetFeatureBool(LicensedFeature.MercuryMobile))
                {
                    wizard.DisableApiMobileServiceOption();
                }

                if (wizard.ShowDialog() == DialogResult.OK)
                {
                    if (!_presenter.Value.CheckServiceParametersUniqueness(wizard.ServiceParameters))
                    {
                        ShowWrongParametersMessage(wizard.ServiceParameters);
                        var editMode = EditService(wizard);
                        if (!editMode)
                        {
                            return;
                        }
                    }

                    _presenter.Value.AddAndStartNewService(wizard.ServiceParameters);
                    _presenter.Value.UpdateServiceList();
                }
            }
        }

        /// <summary>
        /// Does nothing when editing is disabled or nothing is selected.
        /// </summary>
        private void EditSelectedService(object sender, EventArgs e)
        {
            if (!EditationEnabled)
            {
                return;
            }

            if (!(_serviceListBox.SelectedItem is IService service))
            {
                return;
            }

            // The wizard is given the service's own parameters object, so a copy is taken first.
            // Cancelling can then restore the earlier values through ChangeServiceParameters.
            var clone = service.ServiceParameters.Clone() as ServiceParametersBase;

            using (var wizard = new ServiceWizard(service.ServiceParameters))
            {
                wizard.Title = UIBaseResources.editIOService;
                var editMode = EditService(wizard);
                if (!editMode)
                {
                    service.ChangeServiceParameters(clone!);
                    return;
                }
            }

            // After a confirmed edit the ServiceId is copied back from the copy, so the service
            // keeps its original id whatever the wizard changed. The service is then restarted
            // with the new parameters.
            service.ServiceParameters.ServiceId = clone!.ServiceId;

            _presenter.Value.RestartService(service);
            _presenter.Value.UpdateServiceList();
        }

        private void DeleteSelectedService(object sender, EventArgs e)
        {
            if (!(_serviceListBox.SelectedItem is IService service))
            {
                return;
            }

            // Only an explicit Yes deletes. The service is stopped before it is removed.
            if (MessageBox.Show(
                    UIBaseResources.deleteServiceQuestion,
                    UIBaseResources.deleteService,
                    MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                _presenter.Value.StopService(service);
                _presenter.Value.DeleteService(service);
            }
        }

        private void ListBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            // The list can request drawing with index -1, for example when it is empty, so
            // out-of-range indices draw nothing.
            if (e.Index < 0 || e.Index >= _serviceListBox.Items.Count)
            {
                return;
            }

            var graphics = e.Graphics;
            var circleSize = GetCircleSize(e.Bounds.Height);
            var isSelected = e.State.HasFlag(DrawItemState.Selected);
            e.DrawBackground();
            e.DrawFocusRectangle();

            // Anti-aliasing is enabled only for the circle. The previous mode is restored so the
            // text below is drawn with the Graphics object's original setting.
            var previousSmoothingMode = graphics.SmoothingMode;
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            var brush = GetCircleBrush(e.Index);
            graphics.FillEllipse(
                brush,
                new Rectangle(e.Bounds.X + CirclePadding, e.Bounds.Y + CirclePadding, circleSize, circleSize));
            graphics.SmoothingMode = previousSmoothingMode;

            // White text on the selected row stays readable against the selection background.
            var textBrush = isSelected ? Brushes.White : Brushes.Black;
            // Text starts just after the circle: circle size plus one padding from the row's left
            // edge.
            var textRect = new Rectangle(e.Bounds.X + circleSize + CirclePadding, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
            graphics.DrawString(
                _serviceListBox.Items[e.Index].ToString(),
                e.Font,
                textBrush,
                textRect);
        }

        private void ServiceListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateStartStopButton();
        }

        private void ServiceListBox_MouseDown(object sender, MouseEventArgs e)
        {
            // With editing enabled, only a right click continues. With editing disabled, any
            // button selects the row under the pointer.
            if (EditationEnabled && e.Button != MouseButtons.Right)
            {
                return;
            }

            var index = _serviceListBox.IndexFromPoint(e.Location);
            if (index == ListBox.NoMatches)
            {
                return;
            }

            _serviceListBox.SelectedIndex = index;

            if (!(_serviceListBox.SelectedItem is IService service))
            {
                return;
            }

            // The calibration menu appears only for services the presenter accepts for output
            // calibration. OutputCalibrationToolStripMenuItem_Click relies on this for its cast.
            if (IoServicesPanelPresenter.CanCalibrateOutput(service))
            {
                _listItemContextMenu.Show(Cursor.Position);
            }
        }

        private void ServiceListBox_MouseMove(object sender, MouseEventArgs e)
        {
            var pos = Cursor.Position;
            pos = _serviceListBox.PointToClient(pos);
            var index = _serviceListBox.IndexFromPoint(pos);
            if (index >= 0 && index < _serviceListBox.Items.Count)
            {
                var service = (IService)_serviceListBox.Items[index]!;
                if (!ReferenceEquals(_lastHoveredService, service))
                {
                    // The tooltip shows the state description, with ": " and the error message
                    // appended only in the Error state.
                    var tooltipString = service.ServiceState.GetDescription();
                    if (service.ServiceState == ServiceState.Error)
                    {
                        tooltipString += ": " + service.ErrorMessage;
                    }
                    _toolTip.SetToolTip(_serviceListBox, tooltipString);
                    _lastHoveredService = service;
                }
            }
            else
            {
                _toolTip.SetToolTip(_serviceListBox, "");
                _lastHoveredService = null!;
            }
        }

        private void ServiceListBox_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Double-clicking empty space below the last row does nothing.
            var index = _serviceListBox.IndexFromPoint(e.Location);
            if (index >= 0 && index < _serviceListBox.Items.Count)
            {
                EditSelectedService(sender, e);
            }
        }

        private void StartStopService_Click(object sender, EventArgs e)
        {
            if (!(_serviceListBox.SelectedItem is IService service))
            {
                return;
            }

            // Toggles the selected service between stopped and running through the presenter.
            if (service.IsRunning)
            {
                _presenter.Value.StopService(service);
            }
            else
            {
                _presenter.Value.StartService(service);
            }
        }

        private void OutputCalibrationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The cast assumes the selection passed CanCalibrateOutput when the context menu
            // opened.
            var service = (ICalibratableAnalogService)_serviceListBox.SelectedItem;
            
            // Calibration is refused with a warning unless the service is already running.
            if (!service.IsRunning)
            {
                _presenter.Value.MessageReporter.ReportWarning(UIBaseResources.serviceMustRunWhenCalibrating, "Output calibration refused: the service is not running.");
                return;
            }
            
            using (var wizard = new DigiGaugeCalibrationWizard(service))
            {
                wizard.ShowDialog();
            }
        }

        /// <summary>
        /// Puts the wizard into edit-only mode and reshows it until the parameters pass the
        /// uniqueness check. Each rejected attempt shows the error message. Returns false as soon
        /// as the dialog ends with anything other than OK, and true once the parameters are unique.
        /// </summary>
        private bool EditService(ServiceWizard wizard)
        {
            var isParametersUnique = false;

            wizard.EditationModeOnly();
            while (!isParametersUnique)
            {
                if (wizard.ShowDialog() == DialogResult.OK)
                {
                    isParametersUnique = _presenter.Value.CheckServiceParametersUniqueness(wizard.ServiceParameters);
                    if (!isParametersUnique)
                    {
                        ShowWrongParametersMessage(wizard.ServiceParameters);
                    }
                }
                else 
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The message starts with the parameters' UniqueIdentifier so the user sees which value
        /// clashed.
        /// </summary>
        private static void ShowWrongParametersMessage(ServiceParametersBase? serviceParameters)
        {
            MessageBox.Show(
                serviceParameters.UniqueIdentifier + " " + UIBaseResources.wrongServiceParametersWarning,
                UIBaseResources.wrongServiceParametersCaption, MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }

        /// <summary>
        /// A 16-pixel item gives 16 − 2·2 = 12.
        /// </summary>
        private int GetCircleSize(int listboxItemHeight) => listboxItemHeight - 2 * CirclePadding;

        /// <summary>
        /// Maps service state to a brush and throws ArgumentException for any other state. For
        /// Running, the data counter is read on every repaint before the flag check. Example:
        /// counter 5 with flag false gives LawnGreen and sets the flag; the next repaint with
        /// counter 3 and flag true gives Green and clears it. Steady traffic therefore blinks once
        /// per timer tick.
        /// </summary>
        private Brush GetCircleBrush(int serviceIndex)
        {
            var service = (IService)_serviceListBox.Items[serviceIndex]!;
            switch (service.ServiceState)
            {
                case ServiceState.Running:
                    if (service.GetAndResetDataCounter() > 0 && !_lastColorIsSending[serviceIndex])
                    {
                        _lastColorIsSending[serviceIndex] = true;
                        return Brushes.LawnGreen;
                    }
                    _lastColorIsSending[serviceIndex] = false;
                    return Brushes.Green;
                case ServiceState.Stopped:
                    return Brushes.LightGray;
                case ServiceState.Error:
                    return Brushes.Red;
                default:
                    throw new ArgumentException(nameof(ServiceState)+" is not implemented");
            }
        }

        private void UpdateHorizontalExtent()
        {
            // The extent is reset first so it can shrink when wide entries disappear.
            _serviceListBox.HorizontalExtent = 0;
            var font = _serviceListBox.Font;
            foreach (var item in _serviceListBox.Items)
            {
                if (item is IService service)
                {
                    var textSize = TextRenderer.MeasureText(service.ToString(), font);
                    // Text width plus circle, padding and a 6-pixel margin: text 120×13 gives 120
                    // + 9 + 4 + 6 = 139. The extent is raised only when this exceeds both the list
                    // width and the widest entry found so far.
                    var width = (int)(textSize.Width + 0.5) + GetCircleSize((int)(textSize.Height + 0.5)) + 2 * CirclePadding + 6;
                    if (_serviceListBox.Width < width && _serviceListBox.HorizontalExtent < width)
                    {
                        _serviceListBox.HorizontalExtent = width;
                    }
                }
            }
        }

        /// <summary>
        /// Explicit IView member that forwards to the control's own Enabled property.
        /// </summary>
        bool IView.Enabled { get => Enabled; set => Enabled = value; }
    }
}
