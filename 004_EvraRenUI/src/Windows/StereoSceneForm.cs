/*
 * Adapts the shared scene window to a stereo camera setup and exposes it to presenters through
 * IStereoSceneView. Reinitialize registers the stereo scene presenter and, if none exists yet, a
 * stereo AOI presenter before the base class continues. The presenter then reports calibration
 * through SetStereoCameraCalibrated, and the explicit interface members forward window commands to
 * the underlying Form.
 */
using System.Windows.Forms;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Windows;
using EvraRen.Presenter.Windows.Views;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Properties;

namespace EvraRen.UI.Windows
{
    public sealed class StereoSceneForm : SceneForm, IStereoSceneView
    {
        public StereoSceneForm()
        {
            // The status control only displays state, so it is disabled; the mono setup group is
            // disposed because the stereo variant does not use it.
            _cameraCalibrationStatus.Enabled = false;
            _monoSceneSetupGroup.Dispose();
            ColorSetupFactory.SetFormColorSettings(this);
        }

        public override void Reinitialize(IPresenterFactory factory)
        {
            Presenter = factory.CreatePresenter<StereoScenePresenter, MainScenePresenter>();
            // An AOI presenter already registered under SceneAoiPresenter is kept, so calling
            // Reinitialize again does not replace it.
            if (factory.GetPresenter<SceneAoiPresenter>() == null)
                factory.CreatePresenter<StereoSceneAoiPresenter, SceneAoiPresenter>();

            base.Reinitialize(factory);
        }

        public void SetStereoCameraCalibrated(bool calibrated)
        {
            // With a null Link the update is skipped. Otherwise text and colour change together in
            // one delegate: green for calibrated, light red for not.
            Link?.RunBlocking(() =>
            {
                if (calibrated)
                {
                    _cameraCalibrationStatus.Text = UiStrings.stereoCameraCalibratedStr;
                    _cameraCalibrationStatus.BackColor = System.Drawing.Color.DarkSeaGreen;
                }
                else
                {
                    _cameraCalibrationStatus.Text = UiStrings.stereoCameraNotCalibratedStr;
                    _cameraCalibrationStatus.BackColor = System.Drawing.Color.LightCoral;
                }
            });
        }

        #region Implementation of IMainSceneView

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
