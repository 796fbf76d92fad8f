using System.Windows.Forms;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Windows;
using EvraRen.Presenter.Windows.Views;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Properties;

namespace EvraRen.UI.Windows
{
    public sealed class StitchedMonoSceneForm : SceneForm, IStitchedMonoSceneView
    {
        public StitchedMonoSceneForm()
        {
            // The calibration label only displays state, so it is disabled. The stereo setup group
            // is disposed because this mono variant has no use for it.
            _cameraCalibrationStatus.Enabled = false;
            _stereoSceneSetupGroup.Dispose();
            ColorSetupFactory.SetFormColorSettings(this);
        }

        public override void Reinitialize(IPresenterFactory factory)
        {
            Presenter = factory.CreatePresenter<StitchedMonoScenePresenter, MainScenePresenter>();
            // Reuses an AOI presenter registered earlier under the SceneAoiPresenter type instead
            // of creating a second one.
            if (factory.GetPresenter<SceneAoiPresenter>() == null)
                factory.CreatePresenter<StitchedMonoSceneAoiPresenter, SceneAoiPresenter>();

            base.Reinitialize(factory);
        }

        public void SetCamerasCalibrated(bool calibrated)
        {
            // A null Link skips the update. Text and colour always change together, so the label
            // cannot show one state's text with the other state's colour.
            Link?.RunBlocking(() =>
            {
                if (calibrated)
                {
                    _cameraCalibrationStatus.Text = UiStrings.camerasCalibratedStr;
                    _cameraCalibrationStatus.BackColor = System.Drawing.Color.DarkSeaGreen;
                }
                else
                {
                    _cameraCalibrationStatus.Text = UiStrings.camerasNotCalibratedStr;
                    _cameraCalibrationStatus.BackColor = System.Drawing.Color.LightCoral;
                }
            });
        }

        public void SetThermalCalibrationStatus(bool calibrated)
        {
            Link?.RunBlocking(() =>
            {
                // A calibrated state shows a green background; otherwise the label falls back to
                // the plain system window colour rather than the red used for camera calibration.
                _thermalCalibrationStatus.BackColor = calibrated ? System.Drawing.Color.DarkSeaGreen : System.Drawing.SystemColors.Window;
                _thermalCalibrationStatus.Text = calibrated ? UiStrings.thermalCalibrationIsActive : UiStrings.thermalCalibrationNotAvailable;
            });            
        }

        #region Implementation of IMainSceneView

        /// <summary>
        /// Explicit implementations route interface calls to the inherited Form members of the same
        /// name.
        /// </summary>
        void IMainSceneView.Show()
        {
            Show();
        }

        #endregion Implementation of IMainSceneView

        #region IWindowView members

        void IWindowView.Close()
        {
            Close();
        }

        void IWindowView.Hide()
        {
            Hide();
        }

        void IWindowView.Activate()
        {
            Activate();
        }

        #endregion IWindowView members

        #region IView members

        bool IView.Enabled
        {
            get { return Enabled; }
            set { Enabled = value; }
        }

        #endregion IView members
    }
}
