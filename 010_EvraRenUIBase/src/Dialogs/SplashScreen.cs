/*
 * Shows a borderless, top-most splash image taken from the current license mapper, and sizes both
 * the picture box and the window to that image.
 */
#region Using Directives

using System.Drawing;
using System.Windows.Forms;
using FontMercury.Sharp;
using log4net;
using EvraRen.LicenseManager;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;

#endregion


namespace EvraRen.UI.Base.Dialogs
{
    public partial class SplashScreen : Form
    {
        #region Constructors

        public SplashScreen()
        {
            InitializeComponent();
            // Design-time instances stop here and keep the fixed 600 by 379 layout, without
            // touching RegistrationManager.
            if (FormExtensions.IsInDesignMode())
            {
                return;
            }

            ILicenseMapper licenseMapper = RegistrationManager.Instance.CurrentMapper;

            this.Icon = licenseMapper.MainWindowIcon;
            _pictureBox.Image = licenseMapper.SplashScreen;
            this._pictureBox.Size = licenseMapper.SplashScreen.Size;
            this.ClientSize = licenseMapper.SplashScreen.Size;
        }
        #endregion Constructors
    }
}
