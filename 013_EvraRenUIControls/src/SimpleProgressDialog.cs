/*
 * A progress window whose bar bounces back and forth, driven by a Windows Forms timer that
 * StartProgress and StopProgress switch on and off. Setting Percentage below 100 restarts the
 * bounce from zero, while 100 stops it and shows a regular fill. User closing is cancelled, and
 * the IBackgroundModalDialog members forward to the form's own.
 */
using EvraRen.UI.Controls.ColorSetup;
using System;
using System.Diagnostics;
using System.Diagnostics.Contracts;
using System.Windows.Forms;

namespace EvraRen.UI.Controls
{
    public partial class SimpleProgressDialog : Form, IBackgroundModalDialog
    {
        TraceListener _listener;
        Timer marqueeProgressTimer;
        bool _isIncreasing;

        public SimpleProgressDialog()
        {
            this.InitializeComponent();

            this.FormClosing += (s, e) =>
            {
                // Only UserClosing is cancelled; other close reasons go through.
                e.Cancel = e.CloseReason == CloseReason.UserClosing;
            };

            // Marquee timer
            this.marqueeProgressTimer = new Timer();
            // With a step of 1 over the designer's 0 to 100 range, one sweep takes about 100
            // ticks, roughly 3 seconds.
            this.marqueeProgressTimer.Interval = 30;

            this.marqueeProgressTimer.Tick -= this.marqueeProgressTimer_Tick;
            this.marqueeProgressTimer.Tick += this.marqueeProgressTimer_Tick;

            ColorSetupFactory.SetFormColorSettings(this);
        }

        public void StartProgress()
        {
            // The value should be set to the minimum first, so that the blocks will move from left to right
            this._isIncreasing = true;
            this._progressBar.Value = 0;
            this.marqueeProgressTimer.Start();
        }

        public void StopProgress()
        {
            this._isIncreasing = false;
            this.marqueeProgressTimer.Stop();
        }

        private void marqueeProgressTimer_Tick(object sender, EventArgs e)
        {
            if (this._isIncreasing)
            {
                _progressBar.Increment(1);
                this._isIncreasing = true;
                // At 99 rising, Increment gives 100, which equals Maximum, so the bar steps back
                // to 99 and turns; the next tick shows 98. The falling branch mirrors this,
                // turning at 1.
                if (_progressBar.Value == _progressBar.Maximum) // reached the end? reverse
                {
                    _progressBar.Decrement(1);
                    this._isIncreasing = false;
                }
            }
            else
            {
                _progressBar.Decrement(1);
                this._isIncreasing = false;
                if (_progressBar.Value == _progressBar.Minimum) // reached the end again? reverse again
                {
                    _progressBar.Increment(1);
                    this._isIncreasing = true;
                }
            }
        }

        // Title
        public string Title
        {
            get
            {
                return this._progressDescription.Text;
            }
            set
            {
                this._progressDescription.Text = value;
                // Null or whitespace hides the label, and the top-down flow panel then moves the
                // bar up.
                var hideLabel = string.IsNullOrWhiteSpace(value);
                this._progressDescription.Visible = !hideLabel;
            }
        }

        public int Percentage
        {
            get
            {
                return this._progressBar.Value;
            }
            set
            {
                // Any value under 100 ends in StartProgress, which resets Value to 0; e.g. setting
                // 40 stores 40, then the bounce restarts from 0. Exactly 100 stops the timer;
                // values above 100 neither start nor stop it.
                this._progressBar.FillStyle =
                    value < 100
                    ? ColorProgressBar2.FillStyles.Marquee
                    : ColorProgressBar2.FillStyles.Regular;
                this._progressBar.Value = value;

                if (this._progressBar.FillStyle == ColorProgressBar2.FillStyles.Marquee && value < 100)
                    this.StartProgress();

                if (value == 100)
                    this.StopProgress();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();

                // The timer is not held in components, so it is stopped here; a set listener is
                // removed from Trace.Listeners before disposal.
                this.StopProgress();

                if (this._listener != null)
                {
                    Trace.Listeners.Remove(this._listener);
                    this._listener.Dispose();
                    this._listener = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Wired in InitializeComponent; runs on every closing attempt, including ones the
        /// constructor's handler cancels.
        /// </summary>
        private void SimpleProgressDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.StopProgress();
        }

        /// <summary>
        /// Explicit implementations, reachable only through the interface, each forwarding to the
        /// Form member of the same name.
        /// </summary>
        bool IBackgroundModalDialog.Modal => this.Modal;

        DialogResult IBackgroundModalDialog.DialogResult { 
            get => this.DialogResult; 
            set => this.DialogResult = value; 
        }

        DialogResult IBackgroundModalDialog.ShowDialog()
        {
            return this.ShowDialog();
        }

        void IBackgroundModalDialog.BringToFront()
        {
            this.BringToFront();
        }
    }
}
