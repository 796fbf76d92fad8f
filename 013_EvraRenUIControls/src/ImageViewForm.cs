using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace EvraRen.UI.Controls
{
    /// <summary>
    /// Window that shows one image file, scaled to fit, under the given title. The file is read
    /// into memory, so it stays free to be moved or deleted while the window is open.
    /// </summary>
    public class ImageViewForm : Form
    {
        private readonly PictureBox _pictureBox;

        public ImageViewForm(string imageFilePath, string title)
        {
            _pictureBox = new PictureBox
            {
                Dock = DockStyle.Fill,
                SizeMode = PictureBoxSizeMode.Zoom,
                Image = LoadImage(imageFilePath)
            };
            Controls.Add(_pictureBox);
            Text = title;
            ClientSize = new Size(800, 600);
            StartPosition = FormStartPosition.CenterScreen;
        }

        private static Image LoadImage(string imageFilePath)
        {
            using (var stream = new MemoryStream(File.ReadAllBytes(imageFilePath)))
            using (var image = Image.FromStream(stream))
            {
                return new Bitmap(image);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _pictureBox.Image?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
