/*
 * Acts as a drag-and-drop target that collects copies of camera previews into a flow panel, which
 * also holds an add-camera icon. Subclasses set the minimum and maximum counts and decide through
 * ValidateDroppedCameraPreview which drops are allowed. A drop is validated, copied and added, and
 * then the unit updates the icon, raises MinCameraPreviewsReached once, and sets its back color.
 * Mouse presses on the child controls and on the added previews are all re-raised as this unit's
 * MouseDown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EvraRen.Domain.DataTypes;
using EvraRen.Presenter.Base.Services;
using EvraRen.UI.Controls;
using EvraRen.Utilities;

namespace EvraRen.UI.Wizards.Controls
{
    public abstract partial class CamerasUnit : UserControl
    {
        /// <summary>
        /// Size given to every preview copied in by a drop.
        /// </summary>
        private readonly Size _defaultPreviewSize = new Size(65, 65);
        private readonly int _maxCameraPreviewsCount;
        private readonly int _minCameraPreviewsCount;

        /// <summary>
        /// Makes MinCameraPreviewsReached fire at most once per unit.
        /// </summary>
        private bool _minReachedAlreadyReported;

        protected CamerasUnit(int minCameraPreviewsCnt, int maxCameraPreviewsCnt)
        {
            InitializeComponent();
            RegisterUiEvents();

            _minCameraPreviewsCount = minCameraPreviewsCnt;
            _maxCameraPreviewsCount = maxCameraPreviewsCnt;
        }

        public bool IsFinished => CurrentCameraPreviewsCount >= _minCameraPreviewsCount;
        public bool IsEmpty => CurrentCameraPreviewsCount == 0;

        public bool IsEssential
        {
            // Reads only the first preview, while the setter writes all of them; an empty unit
            // reads false.
            get => !IsEmpty && GetCameraPreviews()[0].IsEssential;
            set => GetCameraPreviews().ForEach(item => item.IsEssential = value);
        }

        /// <summary>
        /// The add-camera icon stays in the panel, so it is subtracted: the icon plus two previews
        /// gives 2.
        /// </summary>
        public int CurrentCameraPreviewsCount => _flowPreviewPanel.Controls.Count - 1;

        public abstract SceneGroupConfigType Type { get; }

        internal event EventHandler MinCameraPreviewsReached;

        internal event EventHandler<CameraPreviewAddedEventArgs> CameraPreviewAdded;

        public event EventHandler<MouseEventArgs> MouseDown;

        /// <summary>
        /// Must be set before a drop that a subclass rejects, because their validation reports
        /// warnings through it.
        /// </summary>
        public IMessageReporter MessageReporter { get; set; }

        private void RegisterUiEvents()
        {
            _flowPreviewPanel.DragEnter += PreviewPanel_DragEnter;
            _flowPreviewPanel.DragDrop += PreviewPanel_DragDrop;
            this.GetAllChildControls().ForEach(ctrl => ctrl.MouseDown += Control_MouseDown);
        }

        private void PreviewPanel_DragEnter(object sender, DragEventArgs e)
        {
            // Only CameraPreview payloads are accepted, and only while the unit is below its
            // maximum; a full unit shows no drop effect.
            if (e.Data.GetDataPresent(typeof(CameraPreview)) && !IsMaxControlsReached())
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        public CameraPreview[] GetCameraPreviews()
        {
            return _flowPreviewPanel.Controls.OfType<CameraPreview>().ToArray();
        }

        public void SetAddCameraIconVisible(bool value)
        {
            _addCameraPreviewIcon.Visible = value && !IsMaxControlsReached();
        }

        /// <summary>
        /// True when every present preview has the same count as the new one, and also for an empty
        /// unit. Device previews count 0, so one next to an imported file of 5 images fails, while
        /// two unknown counts (null) match.
        /// </summary>
        protected bool ImportedImagesCountMatch(int? imageCount)
        {
            return GetCameraPreviews().All(item => item.GetImageCount() == imageCount);
        }

        private void PreviewPanel_DragDrop(object sender, DragEventArgs e)
        {
            var preview = e.Data.GetData(typeof(CameraPreview)) as CameraPreview;
            if (!ValidateDroppedCameraPreview(preview))
            {
                return;
            }

            // The dropped preview is copied, not moved, and shrunk to the default size with its
            // label hidden.
            var toAdd = new CameraPreview(preview!)
            {
                Size = _defaultPreviewSize
            };

            AddCameraPreview(toAdd);
            HideCameraPreviewDescription(toAdd);

            if (IsMaxControlsReached())
            {
                SetAddCameraIconVisible(false);
            }

            if (!_minReachedAlreadyReported && IsMinControlsReached())
            {
                _minReachedAlreadyReported = true;
                MinCameraPreviewsReached?.Invoke(this, EventArgs.Empty);
            }

            // Pale red until the minimum is met, then light green; before the first drop, the
            // designer's white stays.
            SetBackColor(IsFinished);
        }

        /// <summary>
        /// Two device previews match by CameraId. Otherwise the file strings are compared
        /// ordinally, so a device preview, which has no file, does not match an imported one.
        /// </summary>
        public bool Contains(CameraPreview testedPreview)
        {
            foreach (var preview in GetCameraPreviews())
            {
                if (preview.DeviceCameraInfo != null && testedPreview.DeviceCameraInfo != null)
                {
                    if (preview.DeviceCameraInfo.CameraId == testedPreview.DeviceCameraInfo.CameraId)
                    {
                        return true;
                    }
                }
                else if (string.Equals(preview.ImportedImageOrVideoFile, testedPreview.ImportedImageOrVideoFile, StringComparison.Ordinal))
                {
                    return true;
                }
            }

            return false;
        }

        private void AddCameraPreview(CameraPreview preview)
        {
            // Forwarded so that a press on the preview raises this unit's MouseDown.
            preview.MouseDown += Control_MouseDown;

            _flowPreviewPanel.Controls.Add(preview);
            // Move thermal camera preview to the first position within camera group.
            if (preview.DeviceCameraInfo?.ThermalCameraInfo != null)
            {
                // A thermal preview goes first, and the icon is then moved back to the end, so the
                // icon stays last.
                _flowPreviewPanel.Controls.SetChildIndex(preview, 0);
            }

            _flowPreviewPanel.Controls.SetChildIndex(_addCameraPreviewIcon, _flowPreviewPanel.Controls.Count - 1);

            CameraPreviewAdded?.Invoke(this, new CameraPreviewAddedEventArgs(preview));
        }

        private void HideCameraPreviewDescription(CameraPreview preview)
        {
            preview.SetDescriptionVisible(false);
        }

        private bool IsMaxControlsReached()
        {
            return CurrentCameraPreviewsCount >= _maxCameraPreviewsCount;
        }

        private bool IsMinControlsReached()
        {
            return CurrentCameraPreviewsCount >= _minCameraPreviewsCount;
        }

        private void SetBackColor(bool isFinished)
        {
            BackColor = isFinished ? Color.LightGreen : Color.FromArgb(255, 210, 210);
        }

        private void Control_MouseDown(object sender, MouseEventArgs e)
        {
            MouseDown?.Invoke(this, e);
        }

        public abstract IReadOnlyList<string> ValidateCameraUnit();
        protected abstract bool ValidateDroppedCameraPreview(CameraPreview preview);
    }
}
