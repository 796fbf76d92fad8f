/*
 * A Windows Forms panel that shows and edits point-filtering settings: a filter-type dropdown and
 * a time-window size. The host sets Link and calls Reinitialize, which stores a lazily built
 * presenter. User edits pass through Link.RunEventHandler to that presenter, and
 * SetPointFilteringParams pushes values back into the controls through Link.RunBlocking. The
 * window-size box is enabled only for filter types other than Disabled and AllPoints. In design
 * mode the constructor stops once the controls exist.
 */
using Forms = System.Windows.Forms; // this is here because of EvraRen.UI.Controls changes
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Panels;
using EvraRen.Presenter.Panels.Views;
using System;
using System.ComponentModel;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.Utilities;
using VoidType = System.Object;

namespace EvraRen.UI.Panels
{
    public partial class PointFilteringPanel : Forms.UserControl, IPointFilteringView
    {
        private Lazy<PointFilteringPresenter> _presenter;
        private ICursorManager _cursorManager;

        public PointFilteringPanel()
        {
            InitializeComponent();

            if (FormExtensions.IsInDesignMode())
                return;

            InitComboboxes();
            InitTooltips();
            RegisterUiEvents();

            ColorSetupFactory.SetControlColorSettings(this);
        }

        #region IPointFilteringView Members
        public void SetPointFilteringParams(PointFilteringParameters parameters)
        {
            // With no Link assigned yet, the update is skipped entirely.
            Link?.RunBlocking(() =>
            {
                _filterTypeCmb.SelectedItem = parameters.FilterType;
                _windowSizeNum.SetValueSafely((decimal) parameters.FilteredTimeWindowSize);
                // Setting SelectedItem can raise SelectedIndexChanged, but that handler returns
                // early while no presenter exists, so the availability refresh is repeated here to
                // keep the window box in step with the new filter.
                UpdateControlsAvailability();
            });
        }
        #endregion

        private void InitComboboxes()
        {
            // The dropdown items come from FilterType's browsable values, and the casts of
            // SelectedItem to FilterType elsewhere rely on that.
            var comboboxItems = typeof(FilterType).GetBrowsableValues();
            _filterTypeCmb.DataSource = comboboxItems;
        }

        private void InitTooltips()
        {
            // A fresh ComputationSettings is built only to read property descriptions for the
            // tooltip text; its values are not used.
            var parameters = new ComputationSettings().PointFilteringParameters;
            _toolTip.SetToolTip(_filterTypeCmb, parameters.GetPropertyDescription("FilterType"));
            _toolTip.SetToolTip(_windowSizeNum, parameters.GetPropertyDescription("FilteredTimeWindowSize"));
        }

        private void RegisterUiEvents()
        {
            _filterTypeCmb.SelectedIndexChanged += (s, e) => Link?.RunEventHandler(() =>
            {
                // Edits made before Reinitialize are ignored; once _presenter is set, reading
                // Value builds the presenter on first use.
                if (_presenter == null || _presenter.Value == null)
                    return;
                _presenter.Value.SetPointFilterType((FilterType)_filterTypeCmb.SelectedItem);
                UpdateControlsAvailability();
            });
            if (_windowSizeNum != null)
                _windowSizeNum.ValueChanged += (s, e) => Link?.RunEventHandler(() =>
                {
                    if (_presenter == null || _presenter.Value == null)
                        return;
                    // The control's decimal value is narrowed to double for the presenter.
                    _presenter.Value.SetFilteredTimeWindowSize((double)_windowSizeNum.Value);
                });
        }

        private void UpdateControlsAvailability()
        {
            var filterType = (FilterType) _filterTypeCmb.SelectedItem;
            // For example, Disabled or AllPoints disables the window box, and any other filter
            // type enables it.
            bool isFilteringEnabled = filterType != FilterType.Disabled && filterType != FilterType.AllPoints;
            _windowSizeNum.Enabled = isFilteringEnabled;
        }

        #region IPanelView Members

        /// <summary>
        /// The cursor manager is created on first access and then reused.
        /// </summary>
        public ICursorManager CursorManager => _cursorManager ?? (_cursorManager = new Base.CursorManager(this));

        public WindowId Id { get; set; }

        public IUserInterfaceLink Link { get; set; }

        [Browsable(false)]
        public bool VetoWindowClose { get; set; }

        public void Reinitialize(IPresenterFactory factory)
        {
            // Replaces any earlier presenter; creation is deferred until an event handler first
            // reads Value.
            _presenter = factory.CreatePresenter<PointFilteringPresenter>();
        }

        public void ReleaseResources() { }

        #endregion
        #region IView Members

        bool Presenter.Base.IView.Enabled
        {
            get => Enabled;
            set => Enabled = value;
        }

        #endregion
    }

}
