/*
 * Shows every value of an enum type as a checklist in which unavailable values are locked in the
 * indeterminate state, and checking or unchecking a value cascades through a dependency table
 * indexed by list position. Initialize fills the list and applies the preset states before it
 * attaches the ItemCheck handler, so those states do not cascade. After that, each toggle runs
 * through EnumListBox_ItemCheck, whose own SetItemChecked calls re-enter it and spread the change
 * transitively.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using EvraRen.UI.Controls.ColorSetup;

namespace EvraRen.UI.Controls
{
    /// <summary>
    /// This dialog can be used to pick multiple enum items from a list.
    /// You specify included and excluded items.  It can also enforce dependencies.
    /// </summary>
    public class EnumPickerDialog : Form
    {
        public EnumPickerDialog()
        {
            InitializeComponent();
            ColorSetupFactory.SetFormColorSettings(this);
        }

        /// <summary>
        /// The selected items.
        /// </summary>
        public Enum[] PickedItems
        {
            get
            {
                // The Where overload supplies each item's list position, which is the index
                // GetItemCheckState expects; locked items are never returned because only Checked
                // passes.
                return _enumListBox.Items.Cast<Enum>().Where((item, id) => _enumListBox.GetItemCheckState(id) == CheckState.Checked).ToArray();
            }
        }

        /// <summary>
        /// Initialized the dialog box.
        /// </summary>
        /// <param name="title">The title of the dialog box.</param>
        /// <param name="enumType">The enum type to select from.</param>
        /// <param name="unavailableItems">The items that cannot be selected.</param>
        /// <param name="selectedItems">The items that were already selected.</param>
        /// <param name="dependencies">The items that have a dependency to a given nth item.  These items will be present means true required.  The dimension sizes match the size of enum items.</param>
        public void Initialize(string title, Type enumType, Enum[] unavailableItems, Enum[] selectedItems, int[][] dependencies)
        {
            Text = title;

            // Enum.GetValues orders values by their underlying value, and that order fixes the
            // positions the dependency table refers to.
            var items = Enum.GetValues(enumType);

            foreach(Enum item in items)
            {
                int index = _enumListBox.Items.Count;
                _enumListBox.Items.Add(item);

                // A value in both arrays ends up locked, because this test comes first.
                if(unavailableItems.Contains(item))
                {
                    _enumListBox.SetItemCheckState(index, CheckState.Indeterminate);
                }
                else if(selectedItems.Contains(item))
                {
                    _enumListBox.SetItemCheckState(index, CheckState.Checked);
                }
            }

            _enumListBox.ItemCheck += EnumListBox_ItemCheck;

            _dependencies = dependencies;
        }

        /// <summary>
        /// A locked item keeps Indeterminate whatever the click asked for. Example with rows {[],
        /// [0], [1]}: checking item 2 checks item 1, whose handler then checks item 0; unchecking
        /// item 0 unchecks item 1, which in turn unchecks item 2. A dependency on a locked item
        /// leaves it Indeterminate, because the re-entered handler keeps that state.
        /// </summary>
        void EnumListBox_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (e.CurrentValue == CheckState.Indeterminate)
            {
                e.NewValue = CheckState.Indeterminate;
                return;
            }

            if(e.NewValue == CheckState.Checked)
            {
                foreach (var dependency in _dependencies[e.Index])
                    _enumListBox.SetItemChecked(dependency, true);
            }
            //if unchecked
            else if(e.NewValue == CheckState.Unchecked)
            {
                for(var i = 0; i < _dependencies.Length; ++i)
                {
                    if(_dependencies[i].Any(item => item == e.Index))
                    {
                        _enumListBox.SetItemChecked(i, false);
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// The list fills the stretching middle row and OK sits below it; DialogResult plus
        /// AcceptButton let a click or Enter return OK, and there is no title-bar close box.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._okBtn = new FontMercury.Sharp.IconButton();
            this._enumListBox = new System.Windows.Forms.CheckedListBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this._okBtn, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this._enumListBox, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(494, 391);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // _okBtn
            // 
            this._okBtn.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this._okBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._okBtn.IconChar = FontMercury.Sharp.IconChar.None;
            this._okBtn.IconColor = System.Drawing.Color.Black;
            this._okBtn.IconFont = FontMercury.Sharp.IconFont.None;
            this._okBtn.Location = new System.Drawing.Point(416, 365);
            this._okBtn.Name = "_okBtn";
            this._okBtn.Size = new System.Drawing.Size(75, 23);
            this._okBtn.TabIndex = 0;
            this._okBtn.Text = "OK";
            this._okBtn.UseVisualStyleBackColor = true;
            // 
            // _enumListBox
            // 
            this._enumListBox.CheckOnClick = true;
            this._enumListBox.ColumnWidth = 240;
            this._enumListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._enumListBox.FormattingEnabled = true;
            this._enumListBox.Location = new System.Drawing.Point(3, 3);
            this._enumListBox.MultiColumn = true;
            this._enumListBox.Name = "_enumListBox";
            this._enumListBox.Size = new System.Drawing.Size(488, 356);
            this._enumListBox.TabIndex = 1;
            // 
            // EnumPickerDialog
            // 
            this.AcceptButton = this._okBtn;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(494, 391);
            this.ControlBox = false;
            this.Controls.Add(this.tableLayoutPanel1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EnumPickerDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Title";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private FontMercury.Sharp.IconButton _okBtn;
        private System.Windows.Forms.CheckedListBox _enumListBox;
        /// <summary>
        /// Row i lists, by position, the items that item i requires; the handler indexes it by item
        /// position, so it needs a row for every enum value.
        /// </summary>
        private int[][] _dependencies;
        private System.ComponentModel.IContainer components;
    }
}
