/*
 * Shows a fixed tool window with a main message label and two labelled progress bars, one for a
 * sub-count and one for a total. The labels and bars are public fields that calling code updates
 * directly. Its cancel button returns DialogResult.Cancel.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using FontMercury.Sharp;

namespace EvraRen.UI.Controls;

/// <summary>
/// Progress dialog
/// </summary>
public class ProgressDialog : Form
{
    private IContainer components;

    /// <summary>
    /// Default constructor
    /// </summary>
    public ProgressDialog()
    {
        // The designer controls must exist before the form's color settings are applied.
        this.InitializeComponent();
        ColorSetup.ColorSetupFactory.SetFormColorSettings(this);
    }

    /// <summary>
    /// Main Text Label
    /// </summary>
    public System.Windows.Forms.Label MainLabel;
    /// <summary>
    /// Sub-count label
    /// </summary>
    public System.Windows.Forms.Label ProgressBarLbl;
    /// <summary>
    /// Total count Label
    /// </summary>
    public System.Windows.Forms.Label ProgressBarTotalLbl;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

    /// <summary>
    /// Sub-Count progress bar
    /// </summary>
    public ColorProgressBar2 ProgressBar;
    /// <summary>
    /// Total Count Progress Bar
    /// </summary>
    public ColorProgressBar2 ProgressBarTotal;
    private IconButton _cancel;

    /// <inheritdoc />
    protected override void Dispose(bool disposing)
    {
        // components is disposed only on an explicit dispose and only if it was created.
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// The cancel button is also the form's CancelButton, so pressing Escape closes a modally shown
    /// dialog with the Cancel result.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressDialog));
        this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
        this.ProgressBar = new ColorProgressBar2();
        this.MainLabel = new System.Windows.Forms.Label();
        this.ProgressBarTotal = new ColorProgressBar2();
        this.ProgressBarLbl = new System.Windows.Forms.Label();
        this.ProgressBarTotalLbl = new System.Windows.Forms.Label();
        this._cancel = new IconButton();
        this.tableLayoutPanel1.SuspendLayout();
        this.SuspendLayout();
        // 
        // tableLayoutPanel1
        // 
        resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
        this.tableLayoutPanel1.Controls.Add(this.ProgressBar, 0, 3);
        this.tableLayoutPanel1.Controls.Add(this.MainLabel, 0, 1);
        this.tableLayoutPanel1.Controls.Add(this.ProgressBarTotal, 0, 4);
        this.tableLayoutPanel1.Controls.Add(this.ProgressBarLbl, 0, 2);
        this.tableLayoutPanel1.Controls.Add(this.ProgressBarTotalLbl, 1, 5);
        this.tableLayoutPanel1.Controls.Add(this._cancel, 0, 6);
        this.tableLayoutPanel1.Name = "tableLayoutPanel1";
        // 
        // ProgressBar
        // 
        resources.ApplyResources(this.ProgressBar, "ProgressBar");
        this.ProgressBar.BarColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
        this.ProgressBar.BorderColor = System.Drawing.Color.Black;
        this.tableLayoutPanel1.SetColumnSpan(this.ProgressBar, 2);
        this.ProgressBar.FillStyle = ColorProgressBar2.FillStyles.Solid;
        this.ProgressBar.Maximum = 100;
        this.ProgressBar.Minimum = 0;
        this.ProgressBar.Name = "ProgressBar";
        this.ProgressBar.Step = 10;
        this.ProgressBar.Value = 0;
        // 
        // MainLabel
        // 
        resources.ApplyResources(this.MainLabel, "MainLabel");
        this.tableLayoutPanel1.SetColumnSpan(this.MainLabel, 2);
        this.MainLabel.Name = "MainLabel";
        // 
        // ProgressBarTotal
        // 
        resources.ApplyResources(this.ProgressBarTotal, "ProgressBarTotal");
        this.ProgressBarTotal.BarColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
        this.ProgressBarTotal.BorderColor = System.Drawing.Color.Black;
        this.tableLayoutPanel1.SetColumnSpan(this.ProgressBarTotal, 2);
        this.ProgressBarTotal.FillStyle = ColorProgressBar2.FillStyles.Solid;
        this.ProgressBarTotal.Maximum = 100;
        this.ProgressBarTotal.Minimum = 0;
        this.ProgressBarTotal.Name = "ProgressBarTotal";
        this.ProgressBarTotal.Step = 10;
        this.ProgressBarTotal.Value = 0;
        // 
        // ProgressBarLbl
        // 
        resources.ApplyResources(this.ProgressBarLbl, "ProgressBarLbl");
        this.tableLayoutPanel1.SetColumnSpan(this.ProgressBarLbl, 2);
        this.ProgressBarLbl.Name = "ProgressBarLbl";
        // 
        // ProgressBarTotalLbl
        // 
        resources.ApplyResources(this.ProgressBarTotalLbl, "ProgressBarTotalLbl");
        this.ProgressBarTotalLbl.Name = "ProgressBarTotalLbl";
        // 
        // _cancel
        // 
        resources.ApplyResources(this._cancel, "_cancel");
        this.tableLayoutPanel1.SetColumnSpan(this._cancel, 2);
        ((System.Windows.Forms.IButtonControl)(this._cancel)).DialogResult = System.Windows.Forms.DialogResult.Cancel;
        ((IconButton<IconChar>)(this._cancel)).IconChar = IconChar.None;
        ((IconButton<IconChar>)(this._cancel)).IconColor = System.Drawing.Color.Black;
        this._cancel.IconFont = IconFont.Auto;
        this._cancel.Name = "_cancel";
        this._cancel.UseVisualStyleBackColor = true;
        // 
        // $this
        // 
        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = this._cancel;
        this.ControlBox = false;
        this.Controls.Add(this.tableLayoutPanel1);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "ProgressDialog";
        this.ShowIcon = false;
        this.TopMost = true;
        this.tableLayoutPanel1.ResumeLayout(false);
        this.tableLayoutPanel1.PerformLayout();
        this.ResumeLayout(false);
    }
}
