/*
 * Shows a single-value frame seek slider and links it to a presenter. The presenter sets the
 * slider's length and position through SetFrameSeekerLength and SetFrameSeekerPosition, and user
 * moves of the slider go back to it as SeekToFrame calls. The handler reads _presenter.Value, so
 * Reinitialize has to run before the slider's first change is handled.
 */
using System;
using System.Windows.Forms;
using FontMercury.Sharp;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Panels;
using EvraRen.Presenter.Panels.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.Utilities;

namespace EvraRen.UI.Panels {
    public partial class CompactSeekPanel : UserControl, ICompactSeekPanelView {
        /// <summary>
        /// Assigned by Reinitialize; the presenter is built on first use of Value, in the seek
        /// handler.
        /// </summary>
        private Lazy<CompactSeekPanelPresenter> _presenter;
        private ICursorManager _cursorManager;
        public CompactSeekPanel() {
            InitializeComponent();
            // In the designer there is no Link or presenter, so event wiring and color setup are
            // skipped.
            if (FormExtensions.IsInDesignMode()) {
                return;
            }

            // The slider value is read inside the lambda, when the link runs the handler.
            _seekSlider.ValueChanged += (s, e) => Link.RunEventHandler(() => _presenter.Value.SeekToFrame(_seekSlider.Value));
            ColorSetupFactory.SetControlColorSettings(this);
        }

        #region Implementation of ICompactSeekPanelView

        public ICursorManager CursorManager
            => _cursorManager ?? (_cursorManager = new CursorManager(this));

        public WindowId Id { get; set; }

        public IUserInterfaceLink Link { get; set; }

        public bool VetoWindowClose { get; set; }

        public void Reinitialize(IPresenterFactory factory)
            => _presenter = factory.CreatePresenter<CompactSeekPanelPresenter>();

        public void ReleaseResources() { }

        public void SetFrameSeekerLength(int length) {
            // Does nothing while Link is unset.
            Link?.RunBlocking(() => {
                // Max is the last valid frame index, so a length of 100 gives frames 0 to 99.
                _seekSlider.Max = length - 1;
                _seekSlider.RangeEnd = 0;
            });
        }

        public void SetFrameSeekerPosition(int globalFrameIndex) {
            Link?.RunBlocking(() => {
                _seekSlider.Value = globalFrameIndex;
            });
        }

        bool EvraRen.Presenter.Base.IView.Enabled {
            get => Enabled;
            set => Enabled = value;
        }
        #endregion
    }
}
