/*
 * Shows one camera source as a picture over a text label, built either from a device camera's info
 * or from imported image or video file paths, or copied from another preview. The label text
 * depends on which constructor ran, and SetImage later draws incoming frames into one reused
 * grayscale bitmap. Mouse presses on the child controls returned by GetAllChildControls are
 * re-raised through this control's own MouseDown event, so a parent sees one event source.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.UI.Controls;
using EvraRen.Utilities;
using EvraRen.UI.Properties;

namespace EvraRen.UI.Wizards.Controls
{
    public partial class CameraPreview : UserControl
    {
        /// <summary>
        /// Largest frame size of the camera; it is shown in the label and passed unchanged to
        /// copies.
        /// </summary>
        private readonly Size _maxCameraFrameSize;
        private readonly bool _imageCountUnknown;

        /// <summary>
        /// Created by SetImage at the first frame's width and height and reused for every later
        /// frame; copies get their own clone.
        /// </summary>
        private Bitmap? _grayscaleBitmap;

        /// <summary>
        /// Shared setup for every public constructor: InitializeComponent must run first, so the
        /// child controls exist when their MouseDown handlers are attached.
        /// </summary>
        private CameraPreview(Size maxFrameSize, int cameraIndex)
        {
            InitializeComponent();

            _maxCameraFrameSize = maxFrameSize;
            CameraIndex = cameraIndex;
            this.GetAllChildControls().ForEach(ctrl => ctrl.MouseDown += Subcontrol_MouseDown);
        }

        public CameraPreview(
            DeviceCameraInfo cameraInfo,
            Size maxFrameSize,
            int cameraIndex)
            : this(maxFrameSize, cameraIndex)
        {
            DeviceCameraInfo = cameraInfo;
            // An unavailable device camera is disabled, and its label shows the unavailable text
            // instead of a frame size.
            this.Enabled = cameraInfo.IsAvailable;
            if (cameraInfo.IsAvailable)
            {
                SetDescription(cameraInfo.CameraName, _maxCameraFrameSize);
            }
            else
            {
                SetDescription(cameraInfo.CameraName);
            }
        }

        public CameraPreview(
            string importedImageOrVideoFile,
            Size maxFrameSize,
            int cameraIndex,
            bool imageCountUnknown)
            : this(maxFrameSize, cameraIndex)
        {
            ImportedImageOrVideoFile = importedImageOrVideoFile;
            _imageCountUnknown = imageCountUnknown;

            // Imported sources are named by their index, and the label adds the frame count, or
            // "?" when the count is unknown.
            var cameraName = $"{UiStrings.importedCamera} {cameraIndex}";
            SetDescription(cameraName, _maxCameraFrameSize, GetImageCount());
        }

        /// <summary>
        /// Copies a preview so it can be placed in a camera unit; the bitmap is cloned, so each
        /// preview disposes only its own image.
        /// </summary>
        public CameraPreview(CameraPreview source)
            : this(source._maxCameraFrameSize, source.CameraIndex)
        {
            DeviceCameraInfo = source.DeviceCameraInfo;
            ImportedImageOrVideoFile = source.ImportedImageOrVideoFile;
            _imageCountUnknown = source._imageCountUnknown;

            if (source._grayscaleBitmap != null)
            {
                _grayscaleBitmap = (Bitmap)source._grayscaleBitmap.Clone();
                _pictureBox.Image = _grayscaleBitmap;
            }

            _description.Text = source._description.Text;
        }

        public event EventHandler<MouseEventArgs>? MouseDown;

        public DeviceCameraInfo? DeviceCameraInfo { get; }
        public string? ImportedImageOrVideoFile { get; }
        public int CameraIndex { get; }

        public bool IsEssential
        {
            // Imported previews have no device info, so they always count as essential and the
            // setter ignores them.
            get =>
                DeviceCameraInfo == null ||
                DeviceCameraInfo.IsEssential;

            set
            {
                if (DeviceCameraInfo != null)
                {
                    DeviceCameraInfo.IsEssential = value;
                }
            }
        }

        public void SetDescriptionVisible(bool value)
        {
            _description.Visible = value;
        }

        private void SetDescription(string cameraName)
        {
            _description.Text = $"{cameraName} \n({UiStrings.unavailableStr})";
        }

        private void SetDescription(string cameraName, Size maxFrameSize)
        {
            _description.Text = $"{cameraName} \n({maxFrameSize.Width} x {maxFrameSize.Height})";
        }

        private void SetDescription(string cameraName, Size maxFrameSize, int? imageCount)
        {
            _description.Text = $"{cameraName} \n{imageCount?.ToString() ?? "?"} {UiStrings.framesStr} ({maxFrameSize.Width} x {maxFrameSize.Height})";
        }

        /// <summary>
        /// Returns null when the count is unknown, 0 when there is no imported file (this includes
        /// every device preview), and otherwise the number of non-empty lines. For example, two
        /// paths joined by Environment.NewLine with a trailing separator give 2.
        /// </summary>
        public int? GetImageCount()
        {
            if (_imageCountUnknown)
            {
                return null;
            }

            if (string.IsNullOrEmpty(ImportedImageOrVideoFile))
            {
                return 0;
            }

            var imageFilePaths = ImportedImageOrVideoFile.Split(
                new[] { Environment.NewLine },
                StringSplitOptions.RemoveEmptyEntries);

            return imageFilePaths.Length;
        }

        /// <summary>
        /// A null frame is ignored and leaves the last image on screen.
        /// </summary>
        public void SetImage(CameraFrameData? cameraFrameData)
        {
            if (cameraFrameData == null)
            {
                return;
            }

            if (_grayscaleBitmap == null)
            {
                _grayscaleBitmap = BitmapUtils.CreateGrayscaleBitmap(cameraFrameData.Width, cameraFrameData.Height);
            }

            BitmapUtils.CopyMatrixToBitmap(cameraFrameData.AsMatrix(), _grayscaleBitmap);
            _pictureBox.Image = _grayscaleBitmap;
        }

        private void Subcontrol_MouseDown(object sender, MouseEventArgs e)
        {
            MouseDown?.Invoke(this, e);
        }
    }
}
