/*
 * Runs the camera calibration dialog: the user collects calibration frames by capture or from
 * disk, picks which to use, computes, and applies or cancels the result. Toolbar, button, list and
 * key events are wrapped in Link.RunEventHandler and forwarded to a CameraCalibrationPresenter.
 * The presenter calls back through the ICameraCalibrationView methods to add frame rows, fill in
 * errors, recolor the per-camera status buttons and enable or disable controls; each of these runs
 * through Link.RunBlocking. Reinitialize must assign the presenter before any forwarded event
 * fires. Preview windows opened from the list are tracked so closing the form closes them too.
 */
using FontMercury.Sharp;
using EvraRen.Domain.Calibrations;
using EvraRen.Domain.DataTypes;
using EvraRen.LicenseManager;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Windows;
using EvraRen.Presenter.Windows.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Dialogs;
using EvraRen.UI.Properties;
using EvraRen.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace EvraRen.UI.Windows
{
	public partial class CameraCalibrationForm : Form, ICameraCalibrationView
	{
		/// <summary>
		/// The four colors mark status buttons: the light pair marks the current calibration index
		/// and the dark pair marks the others, green for calibrated and red for not.
		/// </summary>
		private static readonly Color NotCalibratedColor = Color.LightCoral;
		private static readonly Color CalibratedColor = Color.LightSeaGreen;
		private static readonly Color NotCalibratedInactiveColor = Color.DarkRed;

		private static readonly Color CalibratedInactiveColor = Color.DarkSeaGreen;

		#region Fields

		/// <summary>
		/// Stays null until Reinitialize assigns it; every handler reads .Value, so Reinitialize
		/// has to run first.
		/// </summary>
		private Lazy<CameraCalibrationPresenter> _presenter;
		private CalibrationGuideDialog _guide;
		/// <summary>
		/// Counts rows appended since the guide was opened; every sixth one advances the guide's
		/// picture.
		/// </summary>
		private int _guideSuccessCounter;

		// keep track of forms opened to display images so they are closed together with the dialog
		private List<ImageViewForm> _imageViewForms;

		/// <summary>
		/// Used to swap the capture button's text between its normal resource text and the stop
		/// text.
		/// </summary>
		private System.ComponentModel.ComponentResourceManager _resources = new System.ComponentModel.ComponentResourceManager(typeof(CameraCalibrationForm));

		#endregion Fields

		#region Constructors

		public CameraCalibrationForm()
		{
			InitializeComponent();

			_imageViewForms = new List<ImageViewForm>();
			// Index 1 starts in the mode the capture click treats as automatic acquisition; index
			// 0 requests one image per click.
			_captureImageMode.SelectedIndex = 1;

			_applyBtn.Click += (s, e) => Link.RunEventHandler(() =>
			{
				// The dialog closes only when the presenter reports that the calibration was
				// applied; on false it stays open.
				if (_presenter.Value.ApplyCalibration())
				{
					Close();
				}
			});

			_cancelBtn.Click += (s, e) => Link.RunEventHandler(Close);

			_captureImage.Click += (s, e) => Link.RunEventHandler(() =>
			{
				if (_captureImageMode.SelectedIndex == 0)
				{
					_presenter.Value.RequestCameraCalibrationImage();
				}
				else
				{
					// The return value tells whether acquisition is now running, so the same
					// button toggles between start and stop. If the stop text is missing from the
					// resources, "Stop Capturing" is used.
					var isAcquiring = _presenter.Value.AutomaticRequestCameraCalibrationImage();
					_captureImage.Text = isAcquiring
						? _resources.GetString("_captureImageStopText") ?? "Stop Capturing"
						: _resources.GetString("_captureImage.Text");
				}
			});

			_loadImagesFromDisk.Click += (s, e) => Link.RunEventHandler(() =>
			{
				if (_openFileDialog.ShowDialog(this) == DialogResult.OK)
				{
					// The open dialog allows multiselect, so all chosen files are passed in one
					// call.
					_presenter.Value.AddCameraCalibrationImagesFromDisk(_openFileDialog.FileNames, true);
				}
			});

			_loadCalibrationFile.Click += (s, e) => Link.RunEventHandler(() =>
			{
				if (_openCalibrationDialog.ShowDialog(this) == DialogResult.OK)
				{
					_presenter.Value.LoadCameraCalibrationFromFile(_openCalibrationDialog.FileName);
				}
			});

			_saveCalibrationToFile.Click += (s, e) => Link.RunEventHandler(() =>
			{
				if (_saveCalibrationDialog.ShowDialog(this) == DialogResult.OK)
				{
					_presenter.Value.SaveCameraCalibrationToFile(_saveCalibrationDialog.FileName);
				}
			});

			_saveCalibrationInfo.Click += (s, e) => Link.RunEventHandler(() =>
			{
				if (_saveInfoDialog.ShowDialog(this) == DialogResult.OK)
				{
					_presenter.Value.SaveCalibrationInfoToFile(_saveInfoDialog.FileName);
				}
			});

			_startNewCalibration.Click += (s, e) => Link.RunEventHandler(_presenter.Value.StartNewCalibration);

			_parametersCalibration.Click += (s, e) => Link.RunEventHandler(_presenter.Value.ChangeParametersCalibration);

			_computeCalibration.Click += ComputeCalibration_Click;

			_toggleCalibrationGuide.CheckedChanged += (s, e) => Link.RunEventHandler(() =>
			{
				// Any open guide is disposed first, so at most one guide exists, and unchecking
				// only closes it.
				RemoveGuideDialogIfAny();
				if (_toggleCalibrationGuide.Checked)
				{
					_guide = new CalibrationGuideDialog();
					_guide.Show(this);
					_guideSuccessCounter = 0;
				}
			});

			_frameListView.ItemChecked += FrameListView_ItemChecked;

			_frameListView.Click += (s, e) => Link.RunEventHandler(() =>
			{
				// The click position is hit-tested so that only clicks in the preview column open
				// an image; clicks elsewhere on a row do nothing here.
				var originPoint = _frameListView.PointToClient(Control.MousePosition);
				var info = _frameListView.HitTest(originPoint);

				if (info.Item.SubItems.IndexOf(info.SubItem) == _columnHeaderShowPreview.Index)
				{
					if (s is ListView listView)
					{
						// The frame id and description come from the focused row and are parsed
						// back from their cell text.
						var frameId = Convert.ToInt32(listView.Items[listView.FocusedItem.Index].SubItems[_columnHeaderFrameId.Index].Text);
						var description = listView.Items[listView.FocusedItem.Index].SubItems[_columnHeaderDescription.Index].Text;

						var filePath = _presenter.Value.GetCalibrationFramePath(frameId, description);
						// An empty path from the presenter means there is no image to show, and no
						// window is opened.
						if (filePath != string.Empty)
						{
							var windowParam = frameId + " " + description;

							var imgForm = new ImageViewForm(filePath, windowParam);
							imgForm.Show();

							// Tracked so that FormClosing can close it with the dialog.
							_imageViewForms.Add(imgForm);
						}
					}
				}
			});

			KeyDown += (s, e) => Link.RunEventHandler(() =>
			{
				// The designer sets KeyPreview, so the form sees keys before child controls; keys
				// are forwarded only while capturing is enabled.
				if (_captureImage.Enabled)
				{
					_presenter.Value.ImageRetrievalButtonPossiblyClicked((PresenterKeyCode)e.KeyCode);
				}

			});

			SetGuiBasedOnLicense(RegistrationManager.Instance.CurrentMapper);

			ColorSetupFactory.SetFormColorSettings(this);

			// set the split containers initial distance between panels proportionally (don't want this to
			// be hard coded, so this is a good compromise)
			splitContainer1.SplitterDistance = (splitContainer1.Width * 2) / 3;
		}

		#endregion Constructors

		#region Properties

		protected override CreateParams CreateParams => base.CreateParams.WithoutCloseButton();

		#endregion Properties

		/// <summary>
		/// Rebuilt from the panel's Button children on every access, in panel order, so position i
		/// matches the index i given to the button in ReinitializeForNewSceneType.
		/// </summary>
		private IList<Button> StatusButtons =>
			_statusLayoutPanel.Controls.OfType<Button>().ToList();

		private void SetGuiBasedOnLicense(ILicenseMapper mapper)
		{
			Icon = mapper.CameraCalibrationWinIcon;
		}

		private static Button GenerateStatusButton(int cameraIndex, ToolTip toolTip)
		{
			// New buttons start in the not-calibrated, inactive color and are labeled with their
			// zero-based index.
			var button = new Button
			{
				BackColor = NotCalibratedInactiveColor,
				Size = new Size(22, 22),
				Text = cameraIndex.ToString()
			};

			toolTip.SetToolTip(button, UiStrings.cameraCalibrationStatusButtonToolTip);

			return button;
		}

		#region Implementation of I<Type>View

		/// <summary>
		/// Created on first access and reused afterwards.
		/// </summary>
		public ICursorManager CursorManager => _cursorManager ?? (_cursorManager = new CursorManager(this));
		private ICursorManager _cursorManager;

		public WindowId Id { get; set; }
		public IUserInterfaceLink Link { get; set; }
		public bool VetoWindowClose { get; set; }

		public void Reinitialize(IPresenterFactory factory)
		{
			Link.ProcessApplicationEventsWhenClosing = false;
			// An existing presenter from the factory is reused, and a new one is created only when
			// none is returned.
			_presenter = factory.GetPresenter<CameraCalibrationPresenter>() ?? factory.CreatePresenter<CameraCalibrationPresenter>();
			// The guide toggle is offered only for stereo scenes.
			_toggleCalibrationGuide.Visible = Id.SceneType == SceneGroupConfigType.Stereo;
		}

		public void ReleaseResources()
		{
			RemoveGuideDialogIfAny();
		}

		public EnhancedDialogResult ShowModal()
		{
			// The form's DialogResult is cast straight to EnhancedDialogResult; the Cancel button
			// sets it to Cancel.
			return (EnhancedDialogResult)ShowDialog();
		}

		#endregion Implementation of I<Type>View

		#region Private Methods

		private void RemoveGuideDialogIfAny()
		{
			// Can be called repeatedly; clearing the field lets the next toggle create a fresh
			// guide.
			if (_guide == null)
			{
				return;
			}

			_guide.Dispose();
			_guide = null;
		}

		#endregion Private Methods

		#region ICameraCalibrationView

		public DisposableArrayAdapter<LogicalCameraCalibrationGroup> MultiCalibrationGroup { get; set; }

		public void ReinitializeForNewSceneType(int calibrationCount)
		{
			Link?.RunBlocking(() =>
			{
				_toolTip.RemoveAll();
				// Old buttons are removed last to first, with their click handler unhooked and
				// each button disposed before the panel is cleared. A count of zero leaves the
				// panel empty.
				for (var i = _statusLayoutPanel.Controls.Count - 1; i >= 0; i--)
				{
					var control = _statusLayoutPanel.Controls[i];
					control.Click -= CalibrationStatusBtn_Click;
					control.Dispose();
				}
				_statusLayoutPanel.Controls.Clear();
				for (var i = 0; i < calibrationCount; i++)
				{
					var button = GenerateStatusButton(i, _toolTip);
					button.Click += CalibrationStatusBtn_Click;
					button.Margin = new Padding(0);
					button.Padding = new Padding(0);
					button.Size = new Size(22, 22);
					_statusLayoutPanel.Controls.Add(button);
				}
			});
		}

		public void AppendCalibrationInfo(CalibrationFrameDescriptionInfo info)
		{
			Link?.RunBlocking(() =>
			{
				// Holds one cell per column; the checkbox column's cell is never set.
				var listLine = new string[7];
				listLine[_columnHeaderShowPreview.Index] = "👁";
				listLine[_columnHeaderFrameId.Index] = info.FrameId.ToString();
				listLine[_columnHeaderDescription.Index] = info.Description;
				listLine[_columnHeaderTime.Index] = info.Time.ToLongTimeString();
				// An error of -1 means no error is known yet and is shown as "N/A".
				listLine[_columnHeaderReprojection.Index] = (info.ErrorPx == -1 ? "N/A" : info.ErrorPx.ToStringInUi());
				listLine[_columnHeaderSpacingMm.Index] = info.SpacingMm.ToStringInUi();

				// New rows start checked, so they are included in the next compute unless the user
				// unchecks them.
				var lvi = new ListViewItem(listLine)
				{
					Checked = true
				};
				_frameListView.Items.Add(lvi);
				_frameListView.EnsureVisible(_frameListView.Items.Count - 1);

				if (_guide != null)
				{
					_guideSuccessCounter++;
					// For example, the 6th and 12th appended frames show guide images 1 and 2.
					if (_guideSuccessCounter % 6 == 0)
					{
						_guide.SetDisplayedImage(_guideSuccessCounter / 6);
					}
				}
			});
		}

		public void UpdateReprojectionErrors(double averageErrorPx, double[] errorsPx)
		{
			Link?.RunBlocking(() =>
			{
				// Errors map to rows by position, so 4 rows need exactly 4 values; any other count
				// throws ArgumentException before the labels change.
				if (errorsPx.Length != _frameListView.Items.Count)
				{
					throw new ArgumentException("The number of supplied errors must be the same of the number of listView lines.");
				}
				_averageErrorpx.Text = averageErrorPx.ToStringInUi();
				for (var i = 0; i < errorsPx.Length; ++i)
				{
					_frameListView.Items[i].SubItems[_columnHeaderReprojection.Index].Text = errorsPx[i].ToStringInUi();
				}
			});
		}

		public void SetGridImageFound(bool good)
		{
			// An empty string clears the error icon next to the status panel.
			Link?.RunBlocking(() => _errorProvider.SetError(_statusLayoutPanel, good ? string.Empty : UiStrings.gridNotFoundForCameraCalibrationStr));
		}

		public void ClearAllCalibrationData()
		{
			Link?.RunBlocking(() =>
			{
				// The status buttons and their colors are left as they are.
				_averageErrorpx.Text = @"N/A";
				_frameListView.Items.Clear();
				_calibrationResultTextBox.Text = "";
			});
		}

		public void SetUiState(CameraCalibrationViewState state)
		{
			Link?.RunBlocking(() =>
			{
				_startNewCalibration.Enabled = state.CanStartNewCalibration;
				_captureImage.Enabled = state.CanCaptureCameraImage;
				_loadImagesFromDisk.Enabled = state.CanLoadDiskImages;
				// The parameters button follows the compute flag, the guide toggle follows the
				// capture flag, and the info export follows the save flag.
				_parametersCalibration.Enabled = state.CanComputeCalibration;
				_computeCalibration.Enabled = state.CanComputeCalibration;
				_toggleCalibrationGuide.Enabled = state.CanCaptureCameraImage;
				_loadCalibrationFile.Enabled = state.CanLoadCalibrationFile;
				_saveCalibrationToFile.Enabled = state.CanSaveCalibrationFile;
				_saveCalibrationInfo.Enabled = state.CanSaveCalibrationFile;
				_statusLayoutPanel.Enabled = state.CanSwitchActiveCalibration;
				_applyBtn.Enabled = state.CanApplyCalibration;
				_cancelBtn.Enabled = state.CanCancelCalibration;
			});
		}

		public void UpdateCalibratedStates(int? currentIndex, bool[] calibrated)
		{
			Link?.RunBlocking(() =>
			{
				// Clear all
				if (!currentIndex.HasValue)
				{
					// With no current index, every button is treated as not calibrated and
					// inactive, which turns them all dark red.
					calibrated = StatusButtons.Select(item => false).ToArray();
				}

				if (calibrated.Length != StatusButtons.Count)
				{
					throw new ArgumentException("Arrays must have the same length.");
				}
				for (var i = 0; i < StatusButtons.Count; i++)
				{
					// For example, with current index 1 and calibrated {true, false, true}, button
					// 1 turns light coral and buttons 0 and 2 turn dark sea green. When
					// currentIndex is null, the comparison is false for every button.
					if (i == currentIndex)
					{
						StatusButtons[i].BackColor = calibrated[i] ? CalibratedColor : NotCalibratedColor;
					}
					else
					{
						StatusButtons[i].BackColor = calibrated[i] ? CalibratedInactiveColor : NotCalibratedInactiveColor;
					}
				}
			});
		}

		public void SetCameraCalibrationLabel(CameraCalibration calibration)
		{
			// A null calibration clears the text box.
			Link?.RunBlocking(() => { _calibrationResultTextBox.Text = calibration?.ToString() ?? ""; });
		}

		#endregion

		#region EventHandlers

		private void CameraCalibrationForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Only the preview windows are closed here; the guide is disposed in ReleaseResources.
			foreach (var form in _imageViewForms)
			{
				form?.Close();
			}
			_imageViewForms.Clear();
		}

		private void ComputeCalibration_Click(object sender, EventArgs e)
		{
			Link.RunEventHandler(() =>
			{
				// One flag per row in list order, so flag i refers to the i-th appended frame.
				var status = new List<bool>();
				foreach (ListViewItem item in _frameListView.Items)
				{
					status.Add(item.Checked);
				}
				_presenter.Value.CalibrateSelected(status.ToArray());
			});
		}

		private void CalibrationStatusBtn_Click(object sender, EventArgs e)
		{
			Link.RunEventHandler(() =>
			{
				// The clicked button's position in the panel is the calibration index sent to the
				// presenter.
				_presenter.Value.SetCurrentCalibrationIndex(StatusButtons.IndexOf((Button)sender));
			});
		}

		// all images in a group have to check/uncheck together
		private void FrameListView_ItemChecked(object sender, ItemCheckedEventArgs e)
		{
			Link.RunEventHandler(() =>
			{
				var index = e.Item.Index;
				var status = _frameListView.Items[index].Checked;
				var calibrationCountPerSet = _presenter.Value.CameraCountPerCalibration;
				// Rounds the row index down to the first row of its group. Example: with 2 cameras
				// per calibration, row 5 gives 5 / 2 * 2 = 4, so rows 4 and 5 are set together. A
				// count of zero throws, and rows of the group not yet added are skipped.
				var groupStart = index / calibrationCountPerSet * calibrationCountPerSet;
				Enumerable.Range(groupStart, Math.Min(calibrationCountPerSet, _frameListView.Items.Count - groupStart)).ForEach(i =>
					_frameListView.Items[i].Checked = status);
			});
		}

		protected override void Dispose(bool disposing)
		{
			// Disposes the designer's components container, which owns the error provider and the
			// tooltip.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion
	}
}
