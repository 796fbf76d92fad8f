/*
 * Edits one trigger effect: a target chosen from TriggerTargetType, a numeric value and, for
 * frame-rate targets, a scene index. Picking a target reshapes the value box. Fps uses per-scene
 * ranges from SetDomainFps, and the saving interval uses a 1 to 999999 integer seeded from hidden
 * settings. While Fps is chosen, moving the scene index reloads that scene's range and current
 * value. Until SetDomainFps supplies the array, choosing Fps leaves the value range as it was.
 */
using System;
using System.Windows.Forms;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.Triggers;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.UI.Controls.Triggers
{
    public partial class EffectItem : UserControl
    {
        private readonly int _fpsDecimals;
        private DecimalValueAndRange[] _sceneFps;

        public EffectItem()
        {
            this.InitializeComponent();

            this._targetCmb.DataSource = Enum.GetValues(typeof(TriggerTargetType));
            // Keeps the designer's decimal count so that choosing Fps after SavingInterval, which
            // sets zero decimals, restores it.
            this._fpsDecimals = this._valueNum.DecimalPlaces;
            // Handlers are attached after DataSource is set, so the initial selection does not run
            // TargetCmb_SelectedIndexChanged.
            this.RegisterUiEvents();
        }

        private void RegisterUiEvents()
        {
            this._targetCmb.SelectedIndexChanged += this.TargetCmb_SelectedIndexChanged;
            this._sceneNum.ValueChanged += (s, e) =>
            {
                if (TriggerTargetType.Fps.Equals(this._targetCmb.SelectedItem))
                    this.UpdateFpsControls();
            };
        }

        public void SetDomainFps(DecimalValueAndRange[] sceneFps)
        {
            this._sceneFps = sceneFps;

            // Change controls only if the user has selected the fps option.
            if ((TriggerTargetType) this._targetCmb.SelectedItem != TriggerTargetType.Fps)
                return;

            // Resetting to scene 0 before shrinking Maximum keeps the index valid. For example,
            // three scenes give indices 0 to 2.
            this._sceneNum.Value = 0;
            this._sceneNum.Maximum = this._sceneFps.Length - 1;
            this.UpdateFpsControls();
        }

        public TriggerEffect Effect
        {
            get
            {
                return new TriggerEffect
                {
                    Target = (TriggerTargetType) this._targetCmb.SelectedItem,
                    Value = (double) this._valueNum.Value,
                    SceneIndex = this._sceneNum.Visible ? (int) this._sceneNum.Value : 0
                };
            }
            set
            {
                // Order matters here. A target change rebuilds the value range and value, and a
                // scene change under Fps loads that scene's fps. The stored value is applied last
                // so that neither earlier step overwrites it.
                this._targetCmb.SelectedItem = value.Target;
                this._sceneNum.SetValueSafely(value.SceneIndex);
                this._valueNum.SetValueSafely((decimal) value.Value);
            }
        }

        private void UpdateFpsControls()
        {
            if (this._sceneFps == null)
                return;

            var fps = this._sceneFps[(int) this._sceneNum.Value];
            this._valueNum.Minimum = fps.Minimum;
            this._valueNum.Maximum = fps.Maximum;
            this._valueNum.SetValueSafely(fps.Value);
            // The scene selector shows only when more than one scene exists. With one scene,
            // Effect reports SceneIndex 0.
            this._sceneLbl.Visible = this._sceneNum.Visible = this._sceneFps != null && this._sceneFps.Length > 1;
        }

        private void TargetCmb_SelectedIndexChanged(object sender, EventArgs e)
        {
            var target = (TriggerTargetType) this._targetCmb.SelectedItem;
            switch (target)
            {
                case TriggerTargetType.Fps:
                    this._valueNum.DecimalPlaces = this._fpsDecimals;
                    this._sceneNum.Value = 0;
                    if (this._sceneFps != null)
                        this._sceneNum.Maximum = this._sceneFps.Length - 1;
                    this.UpdateFpsControls();
                    break;
                case TriggerTargetType.SavingInterval:
                    this._valueNum.DecimalPlaces = 0;
                    this._valueNum.Minimum = 1;
                    this._valueNum.Maximum = 999999;
                    var settings = SettingsLocator.Instance.GetSettings<HiddenSettings>();
                    this._valueNum.SetValueSafely(settings.LiveTestParameters.SavingIntervalFrames);
                    this._sceneLbl.Visible = this._sceneNum.Visible = false;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(this._targetCmb.SelectedItem));
            }
        }
    }
}
