/*
 * Builds the trigger editor's layout. A group box holds a two-column table. The first cell is a
 * flow panel with the first condition row, the add-condition button and an effect row that starts
 * at Fps with value 0. The second cell holds the remove-trigger button. Texts, sizes and tooltips
 * come from the control's resources, and Dispose releases the components container that owns the
 * tooltip.
 */
using System.Diagnostics.CodeAnalysis;
using EvraRen.Domain.DataTypes.Triggers;

namespace EvraRen.UI.Controls.Triggers
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    [SuppressMessage("ReSharper", "RedundantNameQualifier")]
    [SuppressMessage("ReSharper", "ConvertToAutoProperty")]
    [SuppressMessage("ReSharper", "PartialTypeWithSinglePart")]
    [SuppressMessage("ReSharper", "ConvertToAutoPropertyWhenPossible")]
    [SuppressMessage("ReSharper", "IdentifierTypo")]
    public partial class TriggerItem
    {
        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TriggerItem));
            EvraRen.Domain.DataTypes.Triggers.TriggerEffect triggerEffect1 = new EvraRen.Domain.DataTypes.Triggers.TriggerEffect();
            _flowLayout = new System.Windows.Forms.FlowLayoutPanel();
            _conditionItem = new ConditionItem();
            _addConditionBtn = new System.Windows.Forms.Button();
            _effectItem = new EffectItem();
            _removeTriggerBtn = new System.Windows.Forms.Button();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            _groupBox = new System.Windows.Forms.GroupBox();
            _flowLayout.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            _groupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // _flowLayout
            // 
            resources.ApplyResources(this._flowLayout, "_flowLayout");
            _flowLayout.Controls.Add(_conditionItem);
            _flowLayout.Controls.Add(_addConditionBtn);
            _flowLayout.Controls.Add(_effectItem);
            _flowLayout.Name = "_flowLayout";
            // 
            // _conditionItem
            // 
            this._conditionItem.IsSecondary = false;
            resources.ApplyResources(this._conditionItem, "_conditionItem");
            this._conditionItem.Name = "_conditionItem";
            // 
            // _addConditionBtn
            // 
            resources.ApplyResources(this._addConditionBtn, "_addConditionBtn");
            this._addConditionBtn.Name = "_addConditionBtn";
            this.toolTip1.SetToolTip(this._addConditionBtn, resources.GetString("_addConditionBtn.ToolTip"));
            this._addConditionBtn.UseVisualStyleBackColor = true;
            // 
            // _effectItem
            // 
            triggerEffect1.Target = EvraRen.Domain.DataTypes.Triggers.TriggerTargetType.Fps;
            triggerEffect1.Value = 0D;
            this._effectItem.Effect = triggerEffect1;
            resources.ApplyResources(this._effectItem, "_effectItem");
            this._effectItem.Name = "_effectItem";
            // 
            // _removeTriggerBtn
            // 
            resources.ApplyResources(this._removeTriggerBtn, "_removeTriggerBtn");
            this._removeTriggerBtn.Name = "_removeTriggerBtn";
            this.toolTip1.SetToolTip(this._removeTriggerBtn, resources.GetString("_removeTriggerBtn.ToolTip"));
            this._removeTriggerBtn.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this._removeTriggerBtn, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this._flowLayout, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _groupBox
            // 
            resources.ApplyResources(this._groupBox, "_groupBox");
            this._groupBox.Controls.Add(this.tableLayoutPanel1);
            this._groupBox.Name = "_groupBox";
            this._groupBox.TabStop = false;
            // 
            // TriggerItem
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._groupBox);
            this.Name = "TriggerItem";
            _flowLayout.ResumeLayout(false);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            _groupBox.ResumeLayout(false);
            _groupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #endregion

        private System.Windows.Forms.FlowLayoutPanel _flowLayout;
        private System.Windows.Forms.Button _removeTriggerBtn;
        /// <summary>
        /// Owns the tooltip, so disposing it here also disposes the tooltip.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        /// <summary>
        /// The first condition row, kept non-secondary; it is the only condition row that exists
        /// before AddCondition runs.
        /// </summary>
        private ConditionItem _conditionItem;
        private EffectItem _effectItem;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.GroupBox _groupBox;
        private System.Windows.Forms.Button _addConditionBtn;
    }
}
