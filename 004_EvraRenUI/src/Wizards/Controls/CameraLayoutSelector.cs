/*
 * Lets the user build camera groups by dragging camera previews from the available-cameras list
 * into units of four kinds, and turns the filled units into a scene setup. Each category radio
 * button carries a unit type in its Tag, and only the units of the selected type are shown. When a
 * unit reaches its minimum previews, or one is deleted by dropping it on the delete panel, a new
 * empty unit of that type may be appended so another group can be started, and CameraLayoutChanged
 * is raised. The host first supplies previews through SetAvailableCameras or the import panel,
 * then queries the selected units, the scene setup and the validation messages.
 */
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Domain.DataTypes;
using EvraRen.LicenseManager;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Wizards.Views;
using EvraRen.UI.Base.Properties;
using EvraRen.UI.Controls;
using EvraRen.UI.Properties;
using EvraRen.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace EvraRen.UI.Wizards.Controls {
    public partial class CameraLayoutSelector : UserControl {
        /// <summary>
        /// Raised after a unit reports its minimum previews reached and after a unit is deleted, so
        /// the host can re-check the layout.
        /// </summary>
        public event EventHandler CameraLayoutChanged;
        /// <summary>
        /// Raised with a null sender and null args when the context menu item is clicked.
        /// </summary>
        public event EventHandler ReinitCamerasEventFromWizard;

        /// <summary>
        /// Holds the source previews from the available list and the previews reported as added to
        /// units; UpdateCameraPreview and DeleteCamerasUnit work on this list.
        /// </summary>
        private readonly List<CameraPreview> _cameraPreviews = new List<CameraPreview>();
        /// <summary>
        /// Units of all four types, including empty ones; GetSelectedCamerasUnits filters the empty
        /// ones out.
        /// </summary>
        private readonly List<CamerasUnit> _camerasUnits = new List<CamerasUnit>();

        internal bool CopyImageFiles => _importCameraPanel.CopyImageFiles;
        /// <summary>
        /// The setter pushes the reporter to the import panel and every existing unit; units
        /// created later copy it in AddCamerasUnit through the getter.
        /// </summary>
        public IMessageReporter MessageReporter {
            get => _importCameraPanel.MessageReporter;
            set {
                _importCameraPanel.MessageReporter = value;
                _camerasUnits.ForEach(c => c.MessageReporter = value);
            }
        }
        
        /// <summary>
        /// The Tags must be set before any handler runs, because Rollback, CameraCategoryChanged
        /// and UpdateCategoryText cast them to Type to choose the units to show.
        /// </summary>
        public CameraLayoutSelector() {
            InitializeComponent();

            _monoCams.Tag = typeof(CamerasUnitMono);
            _stereoCams.Tag = typeof(CamerasUnitStereo);
            _monoStitchedCams.Tag = typeof(CamerasUnitMonoStitched);
            _stereoStitchedCams.Tag = typeof(CamerasUnitStereoStitched);
            _categories = new RadioButtonGroup(_monoCams, _stereoCams, _monoStitchedCams, _stereoStitchedCams);

            PrepareCamerasUnits();
            RegisterUiEvents();
        }

        private void RegisterUiEvents() {
            _categories.SelectedItemChanged += CameraCategoryChanged;

            _deleteCamerasUnit.DragEnter += DeleteCamerasUnit_DragEnter;
            _deleteCamerasUnit.DragDrop += DeleteCamerasUnit_DragDrop;

            _importCameraPanel.NewCameraImported += ImportCameraPanel_NewCameraImported;
        }

        /// <summary>
        /// Null-camera entries are skipped, but the loop index still counts them, so each preview's
        /// index is its position in propertyCameras.Cameras: if entry 0 is a null camera, entry 1
        /// gets index 1. The AOI is reset to the full max frame size before the preview is built.
        /// </summary>
        internal void SetAvailableCameras(IPropertyCameras propertyCameras) {
            if (propertyCameras == null) {
                throw new ArgumentNullException();
            }

            for (int i = 0; i < propertyCameras.Cameras.Count; i++) {
                IPropertyCameraWithAoi propertyCamera = propertyCameras.Cameras[i];
                if (!propertyCamera.DeviceCameraInfo.IsNullCamera) {
                    DeviceCameraInfo cameraInfo = propertyCamera.DeviceCameraInfo;
                    cameraInfo.Aoi = new Rectangle(new Point(), propertyCamera.MaxFrameSize);
                    var cp = new CameraPreview(cameraInfo, propertyCamera.MaxFrameSize, i);
                    cp.MouseDown += DragDropStarting;
                    _flowAvailableCameras.Controls.Add(cp);
                    _cameraPreviews.Add(cp);
                }
            }
        }

        /// <summary>
        /// The import panel is shown only for the three from-existing project types, yet it
        /// receives the project type in every case.
        /// </summary>
        internal void SetProjectType(NewProjectType projectType) {
            _importCameraPanel.Visible = projectType == NewProjectType.FromExistingImages || 
                                         projectType == NewProjectType.FromExistingVideos ||
                                         projectType == NewProjectType.FromExistingProject;
            _importCameraPanel.SetProjectType(projectType);
        }

        /// <summary>
        /// Every registered preview with a matching CameraIndex gets the frame; an index with no
        /// preview does nothing.
        /// </summary>
        internal void UpdateCameraPreview(int cameraIndex, CameraFrameData cameraFrameData) {
            _cameraPreviews.Where(item => item.CameraIndex == cameraIndex)
                           .ForEach(item => item.SetImage(cameraFrameData));
        }

        /// <summary>
        /// Marks every unit essential, shows every unit's add icon again, then redisplays the units
        /// of the selected category.
        /// </summary>
        internal void Rollback() {
            _camerasUnits.ForEach(item => item.IsEssential = true);
            _camerasUnits.ForEach(item => item.SetAddCameraIconVisible(true));
            Type tag = (Type)_categories.SelectedItem.Tag;
            IEnumerable<CamerasUnit> camerasToDisplay = _camerasUnits.Where(unit => unit.GetType() == tag);
            DisplayCamerasUnits(camerasToDisplay.ToArray());
        }

        /// <summary>
        /// Starts with one empty unit per type and shows the mono ones; count 0 strips any "(n)"
        /// suffix from the four button texts.
        /// </summary>
        private void PrepareCamerasUnits() {
            AddCamerasUnit<CamerasUnitMono>();
            AddCamerasUnit<CamerasUnitStereo>();
            AddCamerasUnit<CamerasUnitMonoStitched>();
            AddCamerasUnit<CamerasUnitStereoStitched>();

            _lastSelectedButton = _monoCams;
            IEnumerable<CamerasUnit> camerasToDisplay = _camerasUnits.Where(unit => unit is CamerasUnitMono);
            DisplayCamerasUnits(camerasToDisplay.ToArray());

            UpdateRadioButtonText(_monoCams, 0);
            UpdateRadioButtonText(_stereoCams, 0);
            UpdateRadioButtonText(_monoStitchedCams, 0);
            UpdateRadioButtonText(_stereoStitchedCams, 0);
        }

        /// <summary>
        /// Relies on T having a parameterless constructor for Activator. When called from the
        /// constructor, MessageReporter is whatever the import panel holds at that point.
        /// </summary>
        private void AddCamerasUnit<T>() where T : CamerasUnit {
            var units = (CamerasUnit)(T)Activator.CreateInstance(typeof(T));
            units.MessageReporter = MessageReporter;
            RegisterCamerasUnitEvents(units);
            _camerasUnits.Add(units);
        }

        private void RegisterCamerasUnitEvents(CamerasUnit camerasUnit) {
            camerasUnit.MinCameraPreviewsReached += CamerasUnit_CamerasUnitFinished;
            camerasUnit.CameraPreviewAdded += CamerasUnit_CameraPreviewsAdded;
            camerasUnit.MouseDown += DragDropStarting;
        }

        /// <summary>
        /// Stereo needs CamerasCountPreset2, mono stitched needs StitchingCamCount2, and stereo
        /// stitched needs both. On refusal the previous button is checked again and a warning is
        /// shown, so the displayed units do not change.
        /// </summary>
        private void CameraCategoryChanged(object sender, EventArgs e) {
            ILicenseMapper mapper = RegistrationManager.Instance.CurrentMapper;

            bool stereoState = mapper.GetFeatureBool(LicensedFeature.CamerasCountPreset2);
            bool monoStitchedState = mapper.GetFeatureBool(LicensedFeature.StitchingCamCount2);

            if (_categories.SelectedItem == _stereoCams && !stereoState ||
                _categories.SelectedItem == _monoStitchedCams && !monoStitchedState ||
                _categories.SelectedItem == _stereoStitchedCams && (!stereoState || !monoStitchedState)) {
                _lastSelectedButton.Checked = true;
                MessageBox.Show(this, UiStrings.featureLimitedByLicense, UIBaseResources.warningStr,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            } else {
                // The highlight moves with the selection: the previous button's back colour
                // (Silver on the mono button at start) goes to the new button and every other
                // button turns white.
                Color lastColor = _lastSelectedButton.BackColor;
                _categories.Buttons.ForEach(item => item.BackColor = Color.White);
                _categories.SelectedItem.BackColor = lastColor;
                _lastSelectedButton = _categories.SelectedItem;
                Type tag = (Type)_categories.SelectedItem.Tag;
                var camerasToDisplay = _camerasUnits.Where(unit => unit.GetType() == tag);
                DisplayCamerasUnits(camerasToDisplay.ToArray());
            }
        }

        /// <summary>
        /// Replaces the shown units entirely rather than adding to them.
        /// </summary>
        private void DisplayCamerasUnits(CamerasUnit[] camerasUnits) {
            _flowCamerasUnits.Controls.Clear();
            _flowCamerasUnits.Controls.AddRange(camerasUnits.OfType<Control>().ToArray());
        }

        /// <summary>
        /// Appends a fresh unit of the finished unit's type and redisplays that type; the event is
        /// raised even if the sender is not a CamerasUnit.
        /// </summary>
        private void CamerasUnit_CamerasUnitFinished(object sender, EventArgs e) {
            var camerasUnit = sender as CamerasUnit;
            if (camerasUnit != null) {
                AddAndDisplayCamerasUnits(camerasUnit.GetType());
            }
            CameraLayoutChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Only the four known types get a new unit; any other type is only redisplayed.
        /// </summary>
        private void AddAndDisplayCamerasUnits(Type camerasUnitType) {
            if (camerasUnitType == typeof(CamerasUnitMono)) {
                AddCamerasUnit<CamerasUnitMono>();
            } else if (camerasUnitType == typeof(CamerasUnitStereo)) {
                AddCamerasUnit<CamerasUnitStereo>();
            } else if (camerasUnitType == typeof(CamerasUnitMonoStitched)) {
                AddCamerasUnit<CamerasUnitMonoStitched>();
            } else if (camerasUnitType == typeof(CamerasUnitStereoStitched)) {
                AddCamerasUnit<CamerasUnitStereoStitched>();
            }

            IEnumerable<CamerasUnit> camerasUnits = _camerasUnits.Where(unit => unit.GetType() == camerasUnitType);
            DisplayCamerasUnits(camerasUnits.ToArray());
        }

        /// <summary>
        /// Left button only. Non-empty units are dragged as Move, which the delete panel accepts;
        /// previews are dragged as Copy so the source stays in the available list. Empty units
        /// start no drag.
        /// </summary>
        private void DragDropStarting(object sender, MouseEventArgs e) {
            if (e.Button != MouseButtons.Left) {
                return;
            }

            CamerasUnit camerasUnits = sender as CamerasUnit;
            if (camerasUnits != null) {
                if (camerasUnits.IsEmpty) {
                    return;
                }

                camerasUnits.DoDragDrop(camerasUnits, DragDropEffects.Move);
                return;
            }

            var cameraPreview = sender as CameraPreview;
            if (cameraPreview != null) {
                cameraPreview.DoDragDrop(cameraPreview, DragDropEffects.Copy);
            }
        }

        /// <summary>
        /// Only the selected category's button text is updated, before the new preview is
        /// registered.
        /// </summary>
        private void CamerasUnit_CameraPreviewsAdded(object sender, CameraPreviewAddedEventArgs e) {
            UpdateCategoryText();
            _cameraPreviews.Add(e.CameraPreview);
        }

        /// <summary>
        /// Counts the units of the selected type that are both non-empty and finished.
        /// </summary>
        private void UpdateCategoryText() {
            Type type = (Type)_categories.SelectedItem.Tag;
            int camerasUnitCount =
                _camerasUnits.Count(unit => unit.GetType() == type && !unit.IsEmpty && unit.IsFinished);
            if (type == typeof(CamerasUnitMono)) {
                UpdateRadioButtonText(_monoCams, camerasUnitCount);
            } else if (type == typeof(CamerasUnitStereo)) {
                UpdateRadioButtonText(_stereoCams, camerasUnitCount);
            } else if (type == typeof(CamerasUnitMonoStitched)) {
                UpdateRadioButtonText(_monoStitchedCams, camerasUnitCount);
            } else if (type == typeof(CamerasUnitStereoStitched)) {
                UpdateRadioButtonText(_stereoStitchedCams, camerasUnitCount);
            }
        }

        /// <summary>
        /// Cuts the text from the first "(" onward, then appends " (n)" when n &gt; 0. With "Mono
        /// (2)" and 3, the text becomes "Mono " and then "Mono (3)"; with 0 it stays "Mono ",
        /// keeping the trailing space.
        /// </summary>
        private void UpdateRadioButtonText(RadioButton button, int camerasUnitCount) {
            string text = button.Text;
            int start = button.Text.IndexOf("(", StringComparison.Ordinal);
            if (start != -1) {
                text = button.Text.Substring(0, start);
            }

            if (camerasUnitCount > 0 && !text.EndsWith(" ")) {
                text += " ";
            }

            if (camerasUnitCount > 0) {
                text += $"({camerasUnitCount})";
            }

            button.Text = text;
        }

        /// <summary>
        /// Drag data is accepted only under one of the four concrete unit types, which is the
        /// format DoDragDrop uses for a unit passed as the data object.
        /// </summary>
        private void DeleteCamerasUnit_DragEnter(object sender, DragEventArgs e) {
            if (e.Data.GetDataPresent(typeof(CamerasUnitMono)) || e.Data.GetDataPresent(typeof(CamerasUnitStereo)) ||
                e.Data.GetDataPresent(typeof(CamerasUnitMonoStitched)) ||
                e.Data.GetDataPresent(typeof(CamerasUnitStereoStitched))) {
                e.Effect = DragDropEffects.Move;
            } else {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Looks the unit up under each concrete type in turn; a drop with none of them does
        /// nothing.
        /// </summary>
        private void DeleteCamerasUnit_DragDrop(object sender, DragEventArgs e) {
            CamerasUnit camerasUnit = null;

            if (e.Data.GetDataPresent(typeof(CamerasUnitMono))) {
                camerasUnit = e.Data.GetData(typeof(CamerasUnitMono)) as CamerasUnit;
            } else if (e.Data.GetDataPresent(typeof(CamerasUnitStereo))) {
                camerasUnit = e.Data.GetData(typeof(CamerasUnitStereo)) as CamerasUnit;
            } else if (e.Data.GetDataPresent(typeof(CamerasUnitMonoStitched))) {
                camerasUnit = e.Data.GetData(typeof(CamerasUnitMonoStitched)) as CamerasUnit;
            } else if (e.Data.GetDataPresent(typeof(CamerasUnitStereoStitched))) {
                camerasUnit = e.Data.GetData(typeof(CamerasUnitStereoStitched)) as CamerasUnit;
            }

            if (camerasUnit != null) {
                DeleteCamerasUnit(camerasUnit);
            }
        }

        /// <summary>
        /// If no remaining unit of the deleted type is empty or unfinished, a new one is added, so
        /// the type keeps a unit to fill. Deleting the only mono unit leaves none, Any returns
        /// false, and a new empty mono unit is created. The deleted unit's previews are then
        /// unregistered and disposed.
        /// </summary>
        private void DeleteCamerasUnit(CamerasUnit camerasUnit) {
            _camerasUnits.Remove(camerasUnit);
            CamerasUnit[] camerasToDisplay = _camerasUnits.Where(unit => unit.GetType() == camerasUnit.GetType()).ToArray();

            if (!camerasToDisplay.Any(item => item.IsEmpty == true || item.IsFinished == false)) {
                AddAndDisplayCamerasUnits(camerasUnit.GetType());
            } else {
                DisplayCamerasUnits(camerasToDisplay);
            }

            CameraPreview[] items = camerasUnit.GetCameraPreviews();
            items.ForEach(item => _cameraPreviews.Remove(item));
            items.ForEach(item => item.Dispose());

            UpdateCategoryText();
            CameraLayoutChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// A preview is loaded only when a preview path is given; otherwise the preview gets an
        /// empty frame size and null image.
        /// </summary>
        private void ImportCameraPanel_NewCameraImported(object sender, NewCameraImportedEventArgs e) {
            // Create image preview.
            var frameData = !string.IsNullOrEmpty(e.PreviewFilePath)
                ? CameraFrameData.Load(e.PreviewFilePath, null, true)
                : null;

            try {
                // Create camera preview.
                var frameSize = frameData != null ? new Size(frameData.Width, frameData.Height) : new Size();
                // The new preview's index is the number of previews already in the list, so
                // imported cameras follow the existing ones.
                int index = _flowAvailableCameras.Controls.Count;
                var cp = new CameraPreview(e.ImagePath, frameSize, index, e.ImageCountUnknown);
                cp.SetImage(frameData);
                cp.MouseDown += DragDropStarting;
                _flowAvailableCameras.Controls.Add(cp);

                // Register camera preview.
                _cameraPreviews.Add(cp);
            } finally {
                // CameraPreview object has own copy of data.
                frameData?.Dispose();
            }
        }

        /// <summary>
        /// Non-empty units in creation order, across all types.
        /// </summary>
        public CamerasUnit[] GetSelectedCamerasUnits()
            => _camerasUnits.Where(item => !item.IsEmpty).ToArray();

        /// <summary>
        /// Takes the count from the first preview of the first selected unit, or 0 if there is none
        /// or the count is null.
        /// </summary>
        public int GetImageCount()
            => GetSelectedCamerasUnits().FirstOrDefault()?.GetCameraPreviews().FirstOrDefault()?.GetImageCount() ?? 0;

        /// <summary>
        /// Builds one group config per selected unit, in the same order. The full-circle flag is
        /// set only for Stereo360Stitched groups; previews with DeviceCameraInfo are added as live
        /// cameras, the rest as imported files.
        /// </summary>
        public SceneSetup GetSelectedCameraConfigs(bool isStereoStitchingFullCircle) {
            CamerasUnit[] camerasUnits = GetSelectedCamerasUnits();
            var groupConfigs = new SceneGroupConfig[camerasUnits.Length];

            for (int i = 0; i < camerasUnits.Length; i++) {
                SceneGroupConfigType type = camerasUnits[i].Type;
                groupConfigs[i] = new SceneGroupConfig(type,
                    type == SceneGroupConfigType.Stereo360Stitched && isStereoStitchingFullCircle);

                foreach (CameraPreview camera in camerasUnits[i].GetCameraPreviews()) {
                    if (camera.DeviceCameraInfo != null) {
                        groupConfigs[i].AddLiveCamera(camera.DeviceCameraInfo);
                    } else {
                        groupConfigs[i].AddImportedCamera(camera.ImportedImageOrVideoFile);
                    }
                }
            }

            return new SceneSetup(groupConfigs);
        }

        /// <summary>
        /// A single unit needs no choice. Otherwise every unit that shares a preview with another
        /// unit is collected, and the result is true when some unit shares none. With units A, B
        /// and C where only A and B share, two distinct units differ from three and the result is
        /// true; with no units it is false.
        /// </summary>
        public bool IsNecessaryToChooseEssentialCameras() {
            var cameras = new List<CamerasUnit>();
            CamerasUnit[] camUnits = GetSelectedCamerasUnits();

            if (camUnits.Length == 1) {
                return false;
            }

            for (int i = 0; i < camUnits.Length; i++) {
                CameraPreview[] previews = camUnits[i].GetCameraPreviews();
                for (int j = i + 1; j < camUnits.Length; j++) {
                    if (previews.Any(item => camUnits[j].Contains(item))) {
                        cameras.Add(camUnits[i]);
                        cameras.Add(camUnits[j]);
                    }
                }
            }

            return !(cameras.Distinct().ToArray().Length == camUnits.Length);
        }

        /// <summary>
        /// Only stereo-stitched units need a field of view.
        /// </summary>
        public bool IsNecessaryToSpecifyFieldOfView() {
            return GetSelectedCamerasUnits().Any(item => item is CamerasUnitStereoStitched);
        }

        /// <summary>
        /// Gathers each selected unit's own messages, then one message per type holding duplicate
        /// units, then one message if imported image counts differ.
        /// </summary>
        public IReadOnlyList<string> ValidateCameras() {
            var results = new List<string>();

            GetSelectedCamerasUnits().ForEach(item => results.AddRange(item.ValidateCameraUnit()));

            if (!ValidateCamerasUnitUniqueness<CamerasUnitMono>()) {
                results.Add(UiStrings.camerasUnitMonoNotUnique);
            }

            if (!ValidateCamerasUnitUniqueness<CamerasUnitStereo>()) {
                results.Add(UiStrings.camerasUnitStereoNotUnique);
            }

            if (!ValidateCamerasUnitUniqueness<CamerasUnitMonoStitched>()) {
                results.Add(UiStrings.camerasUnitMonoStitchedNotUnique);
            }

            if (!ValidateCamerasUnitUniqueness<CamerasUnitStereoStitched>()) {
                results.Add(UiStrings.camerasUnitStereoStitchedNotUnique);
            }

            if (!ValidateImporedImageCountEquality()) {
                results.Add(UiStrings.camerasUnitImportedImageCntMismatch);
            }

            return results;
        }

        /// <summary>
        /// Two units of type T count as duplicates when they hold the same number of previews and
        /// every preview of the first is in the second; the first such pair makes the check fail.
        /// </summary>
        private bool ValidateCamerasUnitUniqueness<T>() where T : CamerasUnit {
            CamerasUnit[] camUnits = _camerasUnits.Where(item => item is T && !item.IsEmpty).ToArray();

            for (int i = 0; i < camUnits.Length; i++) {
                CameraPreview[] previews = camUnits[i].GetCameraPreviews();

                for (int j = i + 1; j < camUnits.Length; j++) {
                    if (camUnits[i].CurrentCameraPreviewsCount == camUnits[j].CurrentCameraPreviewsCount &&
                        previews.All(item => camUnits[j].Contains(item))) {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Every preview across the selected units must report the same image count as the first
        /// one, with null counts comparing equal to each other; no previews passes.
        /// </summary>
        private bool ValidateImporedImageCountEquality() {
            CameraPreview[] previews = GetSelectedCamerasUnits()
                .SelectMany(item => item.GetCameraPreviews())
                .ToArray();

            if (previews.Length != 0) {
                int? imageCount = previews[0].GetImageCount();
                return previews.All(item => item.GetImageCount() == imageCount);
            }

            return true;
        }

        private void ReinitCamerasToolStripMenuItem_Clicked(object sender, EventArgs e) {
            ReinitCamerasEventFromWizard?.Invoke(null, null);
        }
    }
}
