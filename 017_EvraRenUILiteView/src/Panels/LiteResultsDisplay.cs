/*
 * Shows one result item per enabled graph data unit inside the flow panel `_panel`, reusing the
 * items already there and adding or disposing items only at the end of the list. The two view
 * methods hand their work to `Link.RunBlocking`, so nothing changes while `Link` is null. Titles
 * and values come straight from each unit. Tool-tips come from the presenter, so `Reinitialize`
 * must run before the first `SetDisplayedData`.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.LiteView.Panels;
using EvraRen.Presenter.LiteView.Panels.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Controls;
using EvraRen.Domain.DataTypes.GraphData;

namespace EvraRen.UI.LiteView.Panels
{
    public partial class LiteResultsDisplay : UserControl, ILiteResultsDisplayView
    {
        #region Class members

        /// <summary>
        /// Created by `Reinitialize`; `SetToolTip` reads `.Value` from it, so it must be set before
        /// data is shown.
        /// </summary>
        private Lazy<LiteResultsDisplayPresenter> _presenter;
        private ICursorManager _cursorManager;
        public LiteResultsDisplay()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Counts every control in `_panel`; the setters cast each one to `LiteResultItem`, so only
        /// such items may be added there.
        /// </summary>
        private int DisplayCount => _panel.Controls.Count;

        #endregion

        #region IPanelView members

        /// <summary>
        /// Built on first use and then cached for the life of the control.
        /// </summary>
        public ICursorManager CursorManager => _cursorManager ?? (_cursorManager = new CursorManager(this));

        public WindowId Id { get; set; }

        public IUserInterfaceLink Link { get; set; }

        public bool VetoWindowClose { get; set; }

        public void Reinitialize(IPresenterFactory factory)
        {
            _presenter = factory.CreatePresenter<LiteResultsDisplayPresenter>();
        }

        public void ReleaseResources()
        {
        }

        #endregion

        #region ILiteResultsDisplayView members

        /// <summary>
        /// Removes items one at a time from the end until the panel is empty; each removal lowers
        /// `DisplayCount`, which ends the loop.
        /// </summary>
        public void ClearDisplay()
        {
            Link?.RunBlocking(() =>
            {
                while (DisplayCount > 0)
                {
                    RemoveResultItem();
                }
            });
        }

        public void SetDisplayedData(GraphFrameData graphDataMm)
        {
            Link?.RunBlocking(() =>
            {
                // Only enabled units are shown, and item i always matches unit i of this array.
                RecreateDisplays(graphDataMm.GetAllEnabledGraphDataUnits());
            });
        }

        #endregion

        #region Methods

        private void RecreateDisplays(GraphDataUnitBase[] dataUnits)
        {
            // Example: with 3 items shown and 5 units, two items are appended and the first three
            // are reused; with 5 shown and 2 units, the last three are disposed.
            PrepareDisplays(dataUnits.Length);
            for (int i = 0; i < dataUnits.Length; i++)
            {
                SetTitle(i, dataUnits[i].SeriesName);
                SetStringValue(i, dataUnits[i].DataValue);
                SetToolTip(i, dataUnits[i]);
            }
            
        }

        private void PrepareDisplays(int itemCount)
        {
            // When the count already matches, the existing items are reused without a layout pass.
            if (DisplayCount != itemCount)
            {
                SuspendLayout();

                while (DisplayCount > itemCount)
                {
                    RemoveResultItem();
                }

                while (DisplayCount < itemCount)
                {
                    CreateNewResultItem();
                }

                ResumeLayout(true);  // Docking doesn't get resized unless I do this
            }
        }

        private void CreateNewResultItem()
        {
            var resultItem = new LiteResultItem();
            _panel.Controls.Add(resultItem);
        }
        
        /// <summary>
        /// Disposing a WinForms control removes it from its parent's `Controls`, which is how
        /// `DisplayCount` falls by one per call.
        /// </summary>
        private void RemoveResultItem()
        {
            int itemIndex = DisplayCount - 1; // Always remove the last.
            _panel.Controls[itemIndex].Dispose(); // Don't bother handling any PropertyChanged event.
        }

        private void SetTitle(int index, string name)
        {
            ((LiteResultItem)_panel.Controls[index]).SetTitle(name);
        }

        /// <summary>
        /// A null value is passed on unchanged for the item to show as it chooses.
        /// </summary>
        private void SetStringValue(int index, double? value)
        {
            ((LiteResultItem)_panel.Controls[index]).SetValue(value);
        }

        private void SetToolTip(int index, GraphDataUnitBase dataUnit)
        {
            // No tool-tips are set up while a recording is running.
            if (_presenter.Value.IsRecordingRunning)
            {
                return;
            }

            // Service names are looked up by the unit's series name, not by its position.
            var serviceNames = _presenter.Value.GetAssociatedServiceNames(dataUnit.SeriesName);
            ((LiteResultItem)_panel.Controls[index]).SetTooltip(serviceNames);
        }

        #endregion
    }

    partial class LiteResultsDisplay
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes designer components only on an explicit dispose; the base call still runs
            // on either path.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._panel = new System.Windows.Forms.FlowLayoutPanel();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tableLayoutPanel1.Controls.Add(this._panel, 0, 0);
            tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tableLayoutPanel1.Size = new System.Drawing.Size(177, 162);
            tableLayoutPanel1.TabIndex = 1;
            // 
            // _panel
            // 
            this._panel.AutoScroll = true;
            this._panel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._panel.Location = new System.Drawing.Point(0, 3);
            this._panel.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this._panel.Name = "_panel";
            this._panel.Size = new System.Drawing.Size(177, 156);
            this._panel.TabIndex = 1;
            // 
            // ScrollableResultsDisplay
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel1);
            Name = "ScrollableResultsDisplay";
            Size = new System.Drawing.Size(177, 162);
            tableLayoutPanel1.ResumeLayout(false);
            ResumeLayout(false);
        }
        #endregion
        /// <summary>
        /// Holds the result items in order; the index of each item matches its position in the
        /// data-unit array.
        /// </summary>
        protected FlowLayoutPanel _panel;
        private TableLayoutPanel tableLayoutPanel1;
    }
}
