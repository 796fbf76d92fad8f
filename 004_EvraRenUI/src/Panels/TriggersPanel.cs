/*
 * Keeps one TriggerItem control per trigger in a vertical, scrolling list, next to a loop
 * checkbox. The presenter fills the list through InitializeDomainValues with cloned triggers, plus
 * the graph data series and scene frame rates each item needs. The user adds default items or
 * removes items, and the items are renumbered from 1 after each change. ValidateAndCommit collects
 * the triggers in list order and passes them, with the loop flag, to the presenter; it returns the
 * presenter's result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Triggers;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Panels;
using EvraRen.Presenter.Panels.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Controls.Triggers;
using EvraRen.UI.Properties;
using EvraRen.Utilities;

namespace EvraRen.UI.Panels
{
    /// <summary>
    /// The triggers of the project, one <see cref="TriggerItem"/> each, which the user adds and removes; they are
    /// validated and stored when the dialog that holds the panel closes.
    /// </summary>
    public class TriggersPanel : UserControl, ITriggersView
    {
        private Lazy<TriggersPresenter> _presenter;
        private ICursorManager _cursorManager;
        private readonly FlowLayoutPanel _triggersLayout;
        private readonly Button _addTriggerBtn;
        private readonly CheckBox _loopTriggers;
        /// <summary>
        /// Null until InitializeDomainValues runs; ValidateAndCommit uses this to tell whether the
        /// project's values have arrived.
        /// </summary>
        private GraphDataSeriesIdentifier[] _graphDataSeries;
        private DecimalValueAndRange[] _sceneFps;

        public TriggersPanel()
        {
            _triggersLayout = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true
            };
            _addTriggerBtn = new Button { Text = UiStrings.addTrigger, AutoSize = true };
            _loopTriggers = new CheckBox { Text = UiStrings.loopTriggers, AutoSize = true };
            var top = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            top.Controls.AddRange(new Control[] { _addTriggerBtn, _loopTriggers });
            Controls.Add(_triggersLayout);
            Controls.Add(top);

            if (FormExtensions.IsInDesignMode())
            {
                return;
            }

            // Null asks for a new item with its default trigger. An item added before
            // InitializeDomainValues gets null series and frame rates.
            _addTriggerBtn.Click += (s, e) => AddTriggerItem(null);
            ColorSetupFactory.SetControlColorSettings(this);
        }

        /// <summary>
        /// Hands the edited triggers to the presenter, which stores them when all are valid.
        /// </summary>
        /// <returns>False when a trigger is not valid (the triggers stay as they were stored).</returns>
        public bool ValidateAndCommit()
        {
            // Before the project's values arrived there is nothing edited to store.
            if (_presenter == null || _graphDataSeries == null)
                return true;

            // Items are taken in layout order, so the trigger order matches the numbers the user
            // sees.
            var triggers = _triggersLayout.Controls.OfType<TriggerItem>().Select(item => item.Trigger).ToArray();
            return _presenter.Value.ValidateAndCommitTriggers(triggers, _loopTriggers.Checked);
        }

        private void AddTriggerItem(TriggerParameters trigger)
        {
            // Each item receives the arrays that are current when it is made.
            // InitializeDomainValues disposes all existing items before adding new ones.
            var item = new TriggerItem(_graphDataSeries, _sceneFps);
            if (trigger != null)
                item.Trigger = trigger;
            // The panel handles removal itself; the item only raises the event.
            item.RemoveTriggerPressed += TriggerItem_RemoveTriggerPressed;
            _triggersLayout.Controls.Add(item);
            RenumberTriggers();
        }

        private void TriggerItem_RemoveTriggerPressed(object sender, EventArgs e)
        {
            var item = (TriggerItem)sender;
            // The item is removed and disposed, then the rest are renumbered. For example,
            // removing trigger 2 of 3 turns the old number 3 into 2.
            _triggersLayout.Controls.Remove(item);
            item.Dispose();
            RenumberTriggers();
        }

        private void RenumberTriggers()
        {
            // The index counts only TriggerItem controls and starts at 0, so the shown numbers
            // start at 1.
            _triggersLayout.Controls.OfType<TriggerItem>().ForEach((item, index) => item.SetTriggerNumber(index + 1));
        }

        #region ITriggersView Members

        public void InitializeDomainValues(GraphDataSeriesIdentifier[] graphDataSeries, DecimalValueAndRange[] sceneFps,
                                           IList<TriggerParameters> triggers, bool loopTriggers)
        {
            Link?.RunBlocking(() =>
            {
                _graphDataSeries = graphDataSeries;
                _sceneFps = sceneFps;
                // ToArray comes first because disposing a child control removes it from Controls,
                // the collection being enumerated.
                _triggersLayout.Controls.OfType<TriggerItem>().ToArray().ForEach(item => item.Dispose());
                foreach (var trigger in triggers)
                    AddTriggerItem((TriggerParameters)trigger.Clone());
                _loopTriggers.Checked = loopTriggers;
                // The panel becomes usable once the project's values are loaded.
                Enabled = true;
            });
        }

        #endregion

        #region IPanelView Members

        public ICursorManager CursorManager => _cursorManager ?? (_cursorManager = new CursorManager(this));

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public WindowId Id { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IUserInterfaceLink Link { get; set; }

        [Browsable(false)]
        public bool VetoWindowClose { get; set; }

        public void Reinitialize(IPresenterFactory factory)
        {
            _presenter = factory.CreatePresenter<TriggersPresenter>();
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
