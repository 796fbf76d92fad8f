using System;
using System.Drawing;
using System.Windows.Forms;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Properties;

namespace EvraRen.UI.Dialogs
{
    /// <summary>
    /// Shows, beside the camera calibration window, where to place the calibration target next: one picture per
    /// position, in the order of the calibration guide images.
    /// </summary>
    public class CalibrationGuideDialog : Form
    {
        private static readonly Func<Bitmap>[] GuideImages =
        {
            () => Resources.CalibrationGuide1,
            () => Resources.CalibrationGuide2,
            () => Resources.CalibrationGuide3,
            () => Resources.CalibrationGuide4,
            () => Resources.CalibrationGuide5
        };

        private readonly PictureBox _pictureBox;
        private readonly Label _hintLabel;

        public CalibrationGuideDialog()
        {
            _pictureBox = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom };
            _hintLabel = new Label { Dock = DockStyle.Bottom, AutoSize = false, Height = 40, Text = UiStrings.calibrationGuideHint };
            Controls.Add(_pictureBox);
            Controls.Add(_hintLabel);

            Text = UiStrings.calibrationGuideTitle;
            ClientSize = new Size(400, 340);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;

            SetDisplayedImage(0);
            ColorSetupFactory.SetFormColorSettings(this);
        }

        /// <summary>
        /// Shows the picture of the given position; past the last position the last picture stays.
        /// </summary>
        public void SetDisplayedImage(int index)
        {
            _pictureBox.Image = GuideImages[Math.Max(0, Math.Min(index, GuideImages.Length - 1))]();
        }
    }
}
