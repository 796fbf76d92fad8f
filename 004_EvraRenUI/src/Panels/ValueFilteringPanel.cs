/*
 * Lists the value filters in a checked list, where a checked box marks an active filter, with
 * buttons to add, edit and delete filters through dialogs. Each user action goes to the presenter
 * created in Reinitialize, inside Link.RunEventHandler. The panel does not change the list itself;
 * it waits for the presenter to send the new list through UpdateFilterList. A flag set during that
 * update keeps the list's own check events from being passed on as user changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using EvraRen.Domain.Computation.Filtering;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Panels;
using EvraRen.Presenter.Panels.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Dialogs;
using EvraRen.UI.Properties;
using EvraRen.Utilities;

namespace EvraRen.UI.Panels
{
    /// <summary>
    /// The value filters of the project: a checked list (checked filters are active) with adding, editing and
    /// deleting through the value filter settings dialog.
    /// </summary>
    public class ValueFilteringPanel : UserControl, IValueFilteringView
    {
        private Lazy<ValueFilteringPresenter> _presenter;
        private ICursorManager _cursorManager;
        private readonly CheckedListBox _filterList;
        private readonly Button _addBtn;
        private readonly Button _editBtn;
        private readonly Button _deleteBtn;
        /// <summary>
        /// True while UpdateFilterList refills the list, so ItemCheck events raised during the
        /// refill are not sent to the presenter.
        /// </summary>
        private bool _updateInProgress;

        public ValueFilteringPanel()
        {
            _filterList = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, IntegralHeight = false };
            _addBtn = new Button { Text = UiStrings.addFilter, AutoSize = true };
            _editBtn = new Button { Text = UiStrings.editFilter, AutoSize = true, Enabled = false };
            _deleteBtn = new Button { Text = UiStrings.deleteFilter, AutoSize = true, Enabled = false };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
            buttons.Controls.AddRange(new Control[] { _addBtn, _editBtn, _deleteBtn });
            Controls.Add(_filterList);
            Controls.Add(buttons);
            Height = 180;

            if (FormExtensions.IsInDesignMode())
            {
                return;
            }

            RegisterUiEvents();
            ColorSetupFactory.SetControlColorSettings(this);
        }

        /// <summary>
        /// Null when nothing is selected or the selected item is not a ValueFilter.
        /// </summary>
        private ValueFilter SelectedFilter => _filterList.SelectedItem as ValueFilter;

        private void RegisterUiEvents()
        {
            // Edit and delete are available only while a filter is selected.
            _filterList.SelectedIndexChanged += (s, e) => _editBtn.Enabled = _deleteBtn.Enabled = SelectedFilter != null;
            _filterList.ItemCheck += (s, e) =>
            {
                if (_updateInProgress)
                    return;
                // ItemCheck fires before the check state changes, so the new state comes from
                // e.NewValue and not from the list.
                var filter = (ValueFilter)_filterList.Items[e.Index];
                Link.RunEventHandler(() => _presenter.Value.SetValueFilterActive(filter.Name, e.NewValue == CheckState.Checked));
            };
            _addBtn.Click += (s, e) => Link.RunEventHandler(() =>
            {
                // The dialog gets the existing filter names and the available data series from the
                // presenter; the using block disposes it after it closes.
                using (var dialog = new ValueFilterSettingsDialog(_presenter.Value.GetExistingFilterNames(), _presenter.Value.GetAvailableDataSeries()))
                {
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        _presenter.Value.AddValueFilter(dialog.Filter);
                }
            });
            _editBtn.Click += (s, e) => Link.RunEventHandler(() =>
            {
                var filter = SelectedFilter;
                if (filter == null)
                    return;
                using (var dialog = new ValueFilterSettingsDialog(_presenter.Value.GetExistingFilterNames(), _presenter.Value.GetAvailableDataSeries()))
                {
                    // The dialog starts from the selected filter. The presenter receives both the
                    // old filter and the edited one, so it can replace the old one.
                    dialog.Filter = filter;
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        _presenter.Value.UpdateValueFilter(filter, dialog.Filter);
                }
            });
            _deleteBtn.Click += (s, e) => Link.RunEventHandler(() =>
            {
                var filter = SelectedFilter;
                // Deletes only after the user answers Yes.
                if (filter != null &&
                    MessageBox.Show(this, UiStrings.deleteFilterQuestion, UiStrings.deleteFilter, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    _presenter.Value.DeleteValueFilter(filter);
                }
            });
        }

        #region IValueFilteringView Members

        public void UpdateFilterList(IReadOnlyList<ValueFilter> filters)
        {
            Link?.RunBlocking(() =>
            {
                _updateInProgress = true;
                // Clearing leaves nothing selected, so edit and delete are disabled explicitly
                // below.
                _filterList.Items.Clear();
                foreach (var filter in filters)
                    _filterList.Items.Add(filter, filter.IsActive);
                _editBtn.Enabled = _deleteBtn.Enabled = false;
                _updateInProgress = false;
            });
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
            _presenter = factory.CreatePresenter<ValueFilteringPresenter>();
        }

        public void ReleaseResources() { }

        bool IView.Enabled
        {
            get => Enabled;
            set => Enabled = value;
        }

        #endregion
    }
}
