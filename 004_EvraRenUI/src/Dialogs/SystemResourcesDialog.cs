using EvraRen.UI.Controls.ColorSetup;
using EvraRen.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace EvraRen.UI.Dialogs;

public class SystemResourcesDialog : Form
{
    private const uint BytesInOneMegaByte = 1024 * 1024;
    private const int HistoryLength = 120;

    private readonly PerformanceCounter _cpuCounter;
    private readonly PerformanceCounter _diskCounter;
    private readonly Series _totalPhysicalMemorySeries;
    private readonly Series _totalVirtualMemorySeries;
    private readonly Series _usedPhysicalMemorySeries;
    private readonly Series _usedVirtualMemorySeries;
    private readonly LimitedQueue<int> _usedPhysicalMB = new(HistoryLength);
    private readonly LimitedQueue<int> _usedVirtualMB = new(HistoryLength);
    private int _maxVirtualMemoryUsed;
    private int _virtualMemoryUsedLevelValue;

    public SystemResourcesDialog()
    {
        InitializeComponent();

        _totalPhysicalMemorySeries = _chart.Series[0];
        _usedPhysicalMemorySeries = _chart.Series[1];
        _totalVirtualMemorySeries = _chart.Series[2];
        _usedVirtualMemorySeries = _chart.Series[3];

        FormClosing += SystemResourcesDialog_FormClosing;

        KeyUp += (_, e) =>
        {
            if (e.KeyCode == Keys.Escape)
            {
                Hide();
            }
        };

        _updateTimer.Tick += (_, _) =>
        {
            if (Visible)
            {
                SetMemoryIndicators(resetLevelValue: false);
            }
        };

        _levelOutVirtualMemoryOffset.Click += (_, _) =>
        {
            SetMemoryIndicators(resetLevelValue: true);
        };

        _cpuCounter = new PerformanceCounter();
        _cpuCounter.BeginInit();
        _cpuCounter.CategoryName = "Processor";
        _cpuCounter.CounterName = "% Processor Time";
        _cpuCounter.InstanceName = "_Total";
        _cpuCounter.EndInit();

        _diskCounter = new PerformanceCounter();
        _diskCounter.BeginInit();
        _diskCounter.CategoryName = "PhysicalDisk";
        _diskCounter.CounterName = "% Disk Time";
        _diskCounter.InstanceName = "_Total";
        _diskCounter.EndInit();

        ColorSetupFactory.SetFormColorSettings(this);
    }

    private void SystemResourcesDialog_FormClosing(object? sender, FormClosingEventArgs e)
    {
        if (e.CloseReason != CloseReason.UserClosing)
        {
            return;
        }

        Hide();
        e.Cancel = true;
    }

    private void SetMemoryIndicators(bool resetLevelValue)
    {
        var memoryStatus = new Memorystatusex();
        MemoryInfo.GlobalMemoryStatusEx(memoryStatus);

        int physicalTotalInMB = (int)(memoryStatus.ullTotalPhys / BytesInOneMegaByte);
        int physicalUsedInMB = (int)((memoryStatus.ullTotalPhys - memoryStatus.ullAvailPhys) / BytesInOneMegaByte);
        int virtualTotalInMB = (int)(memoryStatus.ullTotalVirtual / BytesInOneMegaByte);
        int virtualUsedInMB = (int)((memoryStatus.ullTotalVirtual - memoryStatus.ullAvailVirtual) / BytesInOneMegaByte);

        if (resetLevelValue)
        {
            _virtualMemoryUsedLevelValue = virtualUsedInMB;
        }

        if (_maxVirtualMemoryUsed < virtualUsedInMB)
        {
            _maxVirtualMemoryUsed = virtualUsedInMB;
        }

        int virtualMemoryOffset = virtualUsedInMB - _virtualMemoryUsedLevelValue;

        _physicalMemoryAvailable.Text = (physicalTotalInMB - physicalUsedInMB).ToString();
        _virtualMemoryAvailable.Text = (virtualTotalInMB - virtualUsedInMB).ToString();
        _virtualMemoryUsed.Text = virtualUsedInMB.ToString();
        _virtualMemoryOffset.Text = virtualMemoryOffset.ToString();
        _maxVirtualUsed.Text = _maxVirtualMemoryUsed.ToString();
        _virtualMemoryOffset.BackColor = virtualMemoryOffset > 0 ? Color.OrangeRed : Color.LightSteelBlue;
        _cpuUsage.Text = ((int)(_cpuCounter.NextValue() + 0.5f)).ToString();
        _diskUsage.Text = ((int)(_diskCounter.NextValue() + 0.5f)).ToString();

        _usedPhysicalMB.EnqueueAndDequeue(physicalUsedInMB);
        _usedVirtualMB.EnqueueAndDequeue(virtualUsedInMB);

        UpdateDataSeriesPair(_usedPhysicalMemorySeries, _totalPhysicalMemorySeries, _usedPhysicalMB, physicalTotalInMB);
        UpdateDataSeriesPair(_usedVirtualMemorySeries, _totalVirtualMemorySeries, _usedVirtualMB, virtualTotalInMB);
    }

    private static void UpdateDataSeriesPair(Series usedSeries, Series totalSeries, IEnumerable<int> usedValues, int totalValue)
    {
        totalSeries.Points.SuspendUpdates();
        usedSeries.Points.SuspendUpdates();

        totalSeries.Points.Clear();
        usedSeries.Points.Clear();

        foreach (int usedValue in usedValues)
        {
            totalSeries.Points.Add(totalValue);
            usedSeries.Points.Add(usedValue);
        }

        usedSeries.Points.ResumeUpdates();
        totalSeries.Points.ResumeUpdates();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components is not null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    [System.CodeDom.Compiler.GeneratedCode("WinFormsDesigner", "1.0.0.0")]
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        var resources = new System.ComponentModel.ComponentResourceManager(typeof(SystemResourcesDialog));
        _chart = new Chart();
        var chartArea1 = new ChartArea();
        var chartArea2 = new ChartArea();
        var tableLayoutPanel1 = new TableLayoutPanel();
        var physicalMemoryLegend = new Legend();
        var virtualMemoryLegend = new Legend();
        var totalPhysicalRam = new Series();
        var usedPhysicalRam = new Series();
        var totalVirtualRam = new Series();
        var usedVirtualRam = new Series();
        var title1 = new Title();
        var label1 = new Label();
        var label2 = new Label();
        _physicalMemoryAvailable = new TextBox();
        _virtualMemoryAvailable = new TextBox();
        var flowLayoutPanel1 = new FlowLayoutPanel();
        var label3 = new Label();
        var label4 = new Label();
        var label5 = new Label();
        _virtualMemoryUsed = new TextBox();
        _levelOutVirtualMemoryOffset = new Button();
        var label6 = new Label();
        _virtualMemoryOffset = new TextBox();
        var label7 = new Label();
        _maxVirtualUsed = new TextBox();
        var label8 = new Label();
        _cpuUsage = new TextBox();
        var label9 = new Label();
        _diskUsage = new TextBox();
        _updateTimer = new System.Windows.Forms.Timer(components);

        tableLayoutPanel1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(_chart)).BeginInit();
        flowLayoutPanel1.SuspendLayout();
        SuspendLayout();
        // 
        // tableLayoutPanel1
        // 
        tableLayoutPanel1.ColumnCount = 3;
        tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150F));
        tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 180F));
        tableLayoutPanel1.Controls.Add(_chart, 1, 1);
        tableLayoutPanel1.Controls.Add(label1, 0, 1);
        tableLayoutPanel1.Controls.Add(label2, 0, 2);
        tableLayoutPanel1.Controls.Add(flowLayoutPanel1, 2, 1);
        tableLayoutPanel1.Dock = DockStyle.Fill;
        tableLayoutPanel1.Location = new Point(0, 0);
        tableLayoutPanel1.Name = "tableLayoutPanel1";
        tableLayoutPanel1.RowCount = 3;
        tableLayoutPanel1.RowStyles.Add(new RowStyle());
        tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
        tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
        tableLayoutPanel1.Size = new Size(773, 526);
        tableLayoutPanel1.TabIndex = 1;
        // 
        // MemoryResourcesChart
        // 
        _chart.AntiAliasing = AntiAliasingStyles.None;
        chartArea1.Name = "_physicalMemoryChartArea";
        chartArea2.Name = "_virtualMemoryChartArea";
        _chart.ChartAreas.Add(chartArea1);
        _chart.ChartAreas.Add(chartArea2);
        _chart.Dock = DockStyle.Fill;
        _chart.IsSoftShadows = false;
        physicalMemoryLegend.Alignment = StringAlignment.Center;
        physicalMemoryLegend.DockedToChartArea = "_physicalMemoryChartArea";
        physicalMemoryLegend.Docking = System.Windows.Forms.DataVisualization.Charting.Docking.Bottom;
        physicalMemoryLegend.IsDockedInsideChartArea = false;
        physicalMemoryLegend.LegendStyle = LegendStyle.Row;
        physicalMemoryLegend.Name = "_physicalMemoryLegend";
        virtualMemoryLegend.Alignment = StringAlignment.Center;
        virtualMemoryLegend.DockedToChartArea = "_virtualMemoryChartArea";
        virtualMemoryLegend.Docking = System.Windows.Forms.DataVisualization.Charting.Docking.Bottom;
        virtualMemoryLegend.IsDockedInsideChartArea = false;
        virtualMemoryLegend.LegendStyle = LegendStyle.Row;
        virtualMemoryLegend.Name = "_virtualMemoryLegend";
        _chart.Legends.Add(physicalMemoryLegend);
        _chart.Legends.Add(virtualMemoryLegend);
        _chart.Location = new Point(153, 3);
        _chart.Name = "_chart";
        tableLayoutPanel1.SetRowSpan(_chart, 2);
        totalPhysicalRam.ChartArea = "_physicalMemoryChartArea";
        totalPhysicalRam.ChartType = SeriesChartType.Area;
        totalPhysicalRam.Color = Color.Blue;
        totalPhysicalRam.Legend = "_physicalMemoryLegend";
        totalPhysicalRam.Name = "Physical RAM Total [MB]";
        usedPhysicalRam.ChartArea = "_physicalMemoryChartArea";
        usedPhysicalRam.ChartType = SeriesChartType.Area;
        usedPhysicalRam.Color = Color.FromArgb(192, 64, 0);
        usedPhysicalRam.Legend = "_physicalMemoryLegend";
        usedPhysicalRam.Name = "Physical RAM Used [MB]";
        totalVirtualRam.ChartArea = "_virtualMemoryChartArea";
        totalVirtualRam.ChartType = SeriesChartType.Area;
        totalVirtualRam.Color = Color.FromArgb(0, 192, 0);
        totalVirtualRam.Legend = "_virtualMemoryLegend";
        totalVirtualRam.Name = "Virtual RAM Total [MB]";
        usedVirtualRam.ChartArea = "_virtualMemoryChartArea";
        usedVirtualRam.ChartType = SeriesChartType.Area;
        usedVirtualRam.Color = Color.Red;
        usedVirtualRam.Legend = "_virtualMemoryLegend";
        usedVirtualRam.Name = "Virtual RAM Used [MB]";
        _chart.Series.Add(totalPhysicalRam);
        _chart.Series.Add(usedPhysicalRam);
        _chart.Series.Add(totalVirtualRam);
        _chart.Series.Add(usedVirtualRam);
        _chart.Size = new Size(437, 520);
        _chart.TabIndex = 0;
        _chart.Text = "MemoryResourcesChart";
        title1.Font = new Font("Microsoft Sans Serif", 8F, FontStyle.Bold);
        title1.Name = "Title1";
        title1.Text = "Memory Usage";
        _chart.Titles.Add(title1);
        // 
        // label1
        // 
        label1.Anchor = AnchorStyles.None;
        label1.AutoSize = true;
        label1.Location = new Point(4, 92);
        label1.Name = "label1";
        label1.Size = new Size(141, 78);
        label1.TabIndex = 1;
        label1.Text = "Shows how much physical memory is available for use. If this runs out, the operating system will start to swap and any further operations will be excruciatingly slow.";
        label1.TextAlign = ContentAlignment.MiddleCenter;
        // 
        // label2
        // 
        label2.Anchor = AnchorStyles.None;
        label2.AutoSize = true;
        label2.Location = new Point(7, 362);
        label2.Name = "label2";
        label2.Size = new Size(136, 65);
        label2.TabIndex = 2;
        label2.Text = "Shows how much available address space is used for the current process. When this runs out, any memory allocation will fail utterly.";
        label2.TextAlign = ContentAlignment.MiddleCenter;
        // 
        // physicalMemoryAvailable
        // 
        _physicalMemoryAvailable.Anchor = AnchorStyles.None;
        _physicalMemoryAvailable.BackColor = Color.FromArgb(192, 192, 255);
        _physicalMemoryAvailable.Location = new Point(33, 16);
        _physicalMemoryAvailable.Name = "_physicalMemoryAvailable";
        _physicalMemoryAvailable.ReadOnly = true;
        _physicalMemoryAvailable.Size = new Size(100, 20);
        _physicalMemoryAvailable.TabIndex = 2;
        // 
        // virtualMemoryAvailable
        // 
        _virtualMemoryAvailable.Anchor = AnchorStyles.None;
        _virtualMemoryAvailable.BackColor = Color.FromArgb(192, 255, 192);
        _virtualMemoryAvailable.Location = new Point(33, 55);
        _virtualMemoryAvailable.Name = "_virtualMemoryAvailable";
        _virtualMemoryAvailable.ReadOnly = true;
        _virtualMemoryAvailable.Size = new Size(100, 20);
        _virtualMemoryAvailable.TabIndex = 3;
        // 
        // flowLayoutPanel1
        // 
        flowLayoutPanel1.Controls.Add(label3);
        flowLayoutPanel1.Controls.Add(_physicalMemoryAvailable);
        flowLayoutPanel1.Controls.Add(label4);
        flowLayoutPanel1.Controls.Add(_virtualMemoryAvailable);
        flowLayoutPanel1.Controls.Add(label5);
        flowLayoutPanel1.Controls.Add(_virtualMemoryUsed);
        flowLayoutPanel1.Controls.Add(_levelOutVirtualMemoryOffset);
        flowLayoutPanel1.Controls.Add(label6);
        flowLayoutPanel1.Controls.Add(_virtualMemoryOffset);
        flowLayoutPanel1.Controls.Add(label7);
        flowLayoutPanel1.Controls.Add(_maxVirtualUsed);
        flowLayoutPanel1.Controls.Add(label8);
        flowLayoutPanel1.Controls.Add(_cpuUsage);
        flowLayoutPanel1.Controls.Add(label9);
        flowLayoutPanel1.Controls.Add(_diskUsage);
        flowLayoutPanel1.Dock = DockStyle.Fill;
        flowLayoutPanel1.FlowDirection = FlowDirection.TopDown;
        flowLayoutPanel1.Location = new Point(596, 3);
        flowLayoutPanel1.Name = "flowLayoutPanel1";
        tableLayoutPanel1.SetRowSpan(flowLayoutPanel1, 2);
        flowLayoutPanel1.Size = new Size(174, 520);
        flowLayoutPanel1.TabIndex = 3;
        // 
        // label3
        // 
        label3.Anchor = AnchorStyles.None;
        label3.AutoSize = true;
        label3.Location = new Point(3, 0);
        label3.Name = "label3";
        label3.Size = new Size(160, 13);
        label3.TabIndex = 0;
        label3.Text = "Physical Memory Available [MB]:";
        // 
        // label4
        // 
        label4.Anchor = AnchorStyles.None;
        label4.AutoSize = true;
        label4.Location = new Point(8, 39);
        label4.Name = "label4";
        label4.Size = new Size(150, 13);
        label4.TabIndex = 1;
        label4.Text = "Virtual Memory Available [MB]:";
        // 
        // label5
        // 
        label5.Anchor = AnchorStyles.None;
        label5.AutoSize = true;
        label5.Location = new Point(17, 78);
        label5.Name = "label5";
        label5.Size = new Size(132, 13);
        label5.TabIndex = 4;
        label5.Text = "Virtual Memory Used [MB]:";
        // 
        // virtualMemoryUsed
        // 
        _virtualMemoryUsed.Anchor = AnchorStyles.None;
        _virtualMemoryUsed.BackColor = Color.FromArgb(255, 128, 128);
        _virtualMemoryUsed.Location = new Point(33, 94);
        _virtualMemoryUsed.Name = "_virtualMemoryUsed";
        _virtualMemoryUsed.ReadOnly = true;
        _virtualMemoryUsed.Size = new Size(100, 20);
        _virtualMemoryUsed.TabIndex = 5;
        // 
        // levelOutVirtualMemoryOffset
        // 
        _levelOutVirtualMemoryOffset.Anchor = AnchorStyles.None;
        _levelOutVirtualMemoryOffset.Location = new Point(45, 120);
        _levelOutVirtualMemoryOffset.Name = "_levelOutVirtualMemoryOffset";
        _levelOutVirtualMemoryOffset.Size = new Size(75, 23);
        _levelOutVirtualMemoryOffset.TabIndex = 6;
        _levelOutVirtualMemoryOffset.Text = "Reset Offset";
        _levelOutVirtualMemoryOffset.UseVisualStyleBackColor = true;
        // 
        // label6
        // 
        label6.Anchor = AnchorStyles.None;
        label6.AutoSize = true;
        label6.Location = new Point(15, 146);
        label6.Name = "label6";
        label6.Size = new Size(135, 13);
        label6.TabIndex = 7;
        label6.Text = "Virtual Memory Offset [MB]:";
        // 
        // virtualMemoryOffset
        // 
        _virtualMemoryOffset.Anchor = AnchorStyles.None;
        _virtualMemoryOffset.Location = new Point(33, 162);
        _virtualMemoryOffset.Name = "_virtualMemoryOffset";
        _virtualMemoryOffset.ReadOnly = true;
        _virtualMemoryOffset.Size = new Size(100, 20);
        _virtualMemoryOffset.TabIndex = 8;
        // 
        // label7
        // 
        label7.Anchor = AnchorStyles.None;
        label7.AutoSize = true;
        label7.Location = new Point(25, 185);
        label7.Name = "label7";
        label7.Size = new Size(115, 13);
        label7.TabIndex = 9;
        label7.Text = "Max Virtual Used [MB]:";
        // 
        // maxVirtualUsed
        // 
        _maxVirtualUsed.Anchor = AnchorStyles.None;
        _maxVirtualUsed.BackColor = Color.FromArgb(255, 192, 255);
        _maxVirtualUsed.Location = new Point(33, 201);
        _maxVirtualUsed.Name = "_maxVirtualUsed";
        _maxVirtualUsed.ReadOnly = true;
        _maxVirtualUsed.Size = new Size(100, 20);
        _maxVirtualUsed.TabIndex = 10;
        // 
        // label8
        // 
        label8.Anchor = AnchorStyles.None;
        label8.AutoSize = true;
        label8.Location = new Point(41, 224);
        label8.Name = "label8";
        label8.Size = new Size(83, 13);
        label8.TabIndex = 11;
        label8.Text = "CPU Usage [%]:";
        // 
        // cpuUsage
        // 
        _cpuUsage.Anchor = AnchorStyles.None;
        _cpuUsage.Location = new Point(33, 240);
        _cpuUsage.Name = "_cpuUsage";
        _cpuUsage.ReadOnly = true;
        _cpuUsage.Size = new Size(100, 20);
        _cpuUsage.TabIndex = 12;
        // 
        // label9
        // 
        label9.Anchor = AnchorStyles.None;
        label9.AutoSize = true;
        label9.Location = new Point(42, 263);
        label9.Name = "label9";
        label9.Size = new Size(82, 13);
        label9.TabIndex = 13;
        label9.Text = "Disk Usage [%]:";
        // 
        // diskUsage
        // 
        _diskUsage.Anchor = AnchorStyles.None;
        _diskUsage.Location = new Point(33, 279);
        _diskUsage.Name = "_diskUsage";
        _diskUsage.ReadOnly = true;
        _diskUsage.Size = new Size(100, 20);
        _diskUsage.TabIndex = 14;
        // 
        // updateTimer
        // 
        _updateTimer.Enabled = true;
        _updateTimer.Interval = 1000;
        // 
        // SystemResourcesDialog
        // 
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = SystemColors.Window;
        ClientSize = new Size(773, 526);
        Controls.Add(tableLayoutPanel1);
        Icon = (Icon?)resources.GetObject("$this.Icon");
        KeyPreview = true;
        MinimumSize = new Size(640, 480);
        Name = "SystemResourcesDialog";
        Text = "System Resources";
        tableLayoutPanel1.ResumeLayout(false);
        tableLayoutPanel1.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(_chart)).EndInit();
        flowLayoutPanel1.ResumeLayout(false);
        flowLayoutPanel1.PerformLayout();
        ResumeLayout(false);

    }

    private Chart _chart;
    private System.Windows.Forms.Timer _updateTimer;
    private System.ComponentModel.IContainer components;
    private TextBox _physicalMemoryAvailable;
    private TextBox _virtualMemoryAvailable;
    private TextBox _virtualMemoryUsed;
    private TextBox _virtualMemoryOffset;
    private TextBox _maxVirtualUsed;
    private TextBox _cpuUsage;
    private TextBox _diskUsage;
    private Button _levelOutVirtualMemoryOffset;
    #endregion
}
