/*
 * Edits infrared camera settings: frame rate, shown temperature range, calibration file, and
 * inputs such as emissivity, temperatures, transmittance, humidity and object distance. The
 * presenter pushes its state into the controls through UpdateValues and switches single inputs on
 * or off with EnableControls. Each control's change handler writes its value back to the matching
 * presenter property. Both directions go through Link. Presenter is set only by Reinitialize, so
 * that has to run before any of these calls or handlers.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using FontMercury.Sharp;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Panels;
using EvraRen.Presenter.Panels.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.Utilities;

namespace EvraRen.UI.Panels {
    public partial class InfraCameraPanel : UserControl, IInfraCameraPanelView {
        private ICursorManager _cursorManager;
        /// <summary>
        /// Lazy, so the presenter from the factory is built only on first use of Value.
        /// </summary>
        private Lazy<InfraCameraPanelPresenter> Presenter { get; set; }

        public InfraCameraPanel() {
            InitializeComponent();

            ColorSetupFactory.SetControlColorSettings(this);
        }

        #region Implementation of IInfraCameraPanelView

        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public ICursorManager CursorManager
            => _cursorManager ?? (_cursorManager = new CursorManager(this));

        public WindowId Id { get; set; }

        public IUserInterfaceLink Link { get; set; }

        public bool VetoWindowClose { get; set; }

        public void Reinitialize(IPresenterFactory factory)
            => Presenter = factory.CreatePresenter<InfraCameraPanelPresenter>();

        public void ReleaseResources() { }

        /// <summary>
        /// Copies the presenter state into the controls through the link's blocking call. Skipped
        /// while Link is null.
        /// </summary>
        public void UpdateValues() {
            Link?.RunBlocking(() => {
                var supportedFps = Presenter.Value.Fps;
                // Minimum and Maximum are set before Value, so the new value is set against the
                // presenter's range rather than the previous one.
                _fps.Minimum = supportedFps.Minimum;
                _fps.Maximum = supportedFps.Maximum;
                _fps.Value = supportedFps.Value;

                var supportedTemperatures = Presenter.Value.SupportedTemperatures;
                var shownTemperatures = Presenter.Value.ShownTemperatures;
                // Temperature limits are cut to whole numbers for the pair control. For example,
                // 36.7 becomes 36 and -20.5 becomes -20.
                _temp.Maximum = (int) supportedTemperatures.Max;
                _temp.Minimum = (int) supportedTemperatures.Min;
                // The lower and upper shown temperatures go in as one pair, with Min first.
                _temp.SetAnyValue(new NumericPair((int)shownTemperatures.Min, (int)shownTemperatures.Max));

                // Only the file name is displayed; the full path stays in the presenter.
                _calibration.Text =  Path.GetFileName(Presenter.Value.CalibrationFilePath);
                // Presenter values are doubles, converted to decimal for the numeric inputs.
                _emissivity.SetValueSafely((decimal) Presenter.Value.Emissivity);
                _ambientTemp.SetValueSafely((decimal) Presenter.Value.AmbientTemperature);
                _transmittance.SetValueSafely((decimal) Presenter.Value.Transmittance);
                _airTemp.SetValueSafely((decimal) Presenter.Value.AtmosphereTemperature);
                _humidity.SetValueSafely((decimal) Presenter.Value.Humidity);
                _objectDistance.SetValueSafely((decimal) Presenter.Value.ObjectDistance);
            });
        }

        /// <summary>
        /// Each flag sets the Enabled state of one input. The frame rate input and the calibration
        /// text box are not touched.
        /// </summary>
        public void EnableControls(bool shownTemperatures, bool loadCalibration,
            bool emissivity, bool ambientTemperature, bool transmittance,
            bool airTemperature, bool humidity, bool objectDistance) {
            Link?.RunBlocking(() => {
                _temp.Enabled = shownTemperatures;
                _loadCalibration.Enabled = loadCalibration;
                _emissivity.Enabled = emissivity;
                _ambientTemp.Enabled = ambientTemperature;
                _transmittance.Enabled = transmittance;
                _airTemp.Enabled = airTemperature;
                _humidity.Enabled = humidity;
                _objectDistance.Enabled = objectDistance;
            });
        }

        /// <summary>
        /// Maps the view interface's Enabled onto the control's own Enabled property.
        /// </summary>
        bool EvraRen.Presenter.Base.IView.Enabled {
            get => Enabled;
            set => Enabled = value;
        }
        #endregion
        #region Event Handling methods

        /// <summary>
        /// The pair goes back as a new RangeD, with FirstValue as the first bound and SecondValue
        /// as the second.
        /// </summary>
        private void _temp_ValueChanged(object sender, EventArgs e) {
            Link.RunEventHandler(() => {
                Presenter.Value.ShownTemperatures =
                    new RangeD(_temp.Value.FirstValue, _temp.Value.SecondValue);
            });
        }

        private void _loadCalibration_Click(object sender, EventArgs e) {
            Link.RunEventHandler(() => {
                // A cancelled or closed dialog leaves the calibration path unchanged.
                if (_loadCalibrationDialog.ShowDialog(this) != DialogResult.OK) {
                    return;
                }
                Presenter.Value.CalibrationFilePath = _loadCalibrationDialog.FileName;
            });
        }

        private void _fps_ValueChanged(object sender, EventArgs e) {
            Link.RunEventHandler(() => {
                // Only Value is filled in. The other members of DecimalValueAndRange keep their
                // defaults.
                Presenter.Value.Fps = new DecimalValueAndRange {
                    Value = _fps.Value
                };
            });
        }

        private void _emissivity_ValueChanged(object sender, EventArgs e) {
            Link.RunEventHandler(() => {
                // Decimal control values return to the presenter as doubles, the same way in each
                // of the following handlers.
                Presenter.Value.Emissivity = (double) _emissivity.Value;
            });
        }

        private void _ambientTemp_ValueChanged(object sender, EventArgs e) {
            Link.RunEventHandler(() => {
                Presenter.Value.AmbientTemperature= (double) _ambientTemp.Value;

            });
        }

        private void _transmittance_ValueChanged(object sender, EventArgs e) {
            Link.RunEventHandler(() => {
                Presenter.Value.Transmittance = (double) _transmittance.Value;
            });
        }

        private void _airTemp_ValueChanged(object sender, EventArgs e) {
            Link.RunEventHandler(() => {
                Presenter.Value.AtmosphereTemperature = (double) _airTemp.Value;

            });
        }

        private void _humidity_ValueChanged(object sender, EventArgs e) {
            Link.RunEventHandler(() => {
                Presenter.Value.Humidity= (double) _humidity.Value;

            });
        }

        private void _objectDistance_ValueChanged(object sender, EventArgs e) {
            Link.RunEventHandler(() => {
                Presenter.Value.ObjectDistance = (double) _objectDistance.Value;
            });
        }
        #endregion
    }
}
