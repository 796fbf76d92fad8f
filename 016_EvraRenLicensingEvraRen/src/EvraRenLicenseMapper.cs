/*
 * Supplies fixed branding and licensing data through an MEF-exported ILicenseMapper. Feature
 * checks go to the LicenseMapper base class. Every other member returns a constant string or flag,
 * or an icon or image from Resources.
 */
using System.ComponentModel.Composition;
using System.Drawing;
using EvraRen.LicenseManager;
using EvraRen.SupportLib;

namespace EvraRen.Licensing.EvraRen
{
    /// <summary>
    /// MEF finds this class by its ILicenseMapper export, so importers get it without naming the
    /// internal type.
    /// </summary>
    [Export(typeof(ILicenseMapper))]
    internal class EvraRenLicenseMapper : LicenseMapper, ILicenseMapper
    {
        #region ILicenseMapper Members

        /// <summary>
        /// This explicit implementation gives the base class's answer unchanged.
        /// </summary>
        bool ILicenseMapper.GetFeatureBool(LicensedFeature feature)
        {
            return base.GetFeatureBool(feature);
        }

        public string ProductName => "EvraRen";

        public string ProductHomePage => "https://www.vendor.example";

        public string ProductDownloadsPage => "https://www.vendor.example/downloads/";

        public string ProductVersionPage => "https://www.vendor.example/downloads/repository";

        public string ProductVendor => "Northwind Imaging Ltd.";

        public string LicenseRequestMailAddress => "license@vendor.example";

        // Online example URL
        public string ExamplesUrl => "https://vendor.example/downloads/dicexamples/";

        // OEM customization
        public bool IsOemSoftware => false;

        /// <summary>
        /// With OEM mode off, the custom label text stays empty and the OEM label stays hidden.
        /// </summary>
        public string OemLabelCustomText => string.Empty;

        public bool OemLabelVisible => false;

        public bool CopyrightLabelVisible => true;

        public bool HelpAvailable => true;

        public bool ExamplesAvailable => true;

        public Icon MainWindowIcon => Resources.LogoIcon;

        public Icon SceneWindowIcon => Resources.SceneWindowIcon;

        public Icon CameraCalibrationWinIcon => Resources.CameraCalibrationWinIcon;


        public Icon CoordinateSystemWinIcon => Resources.CoordinateSystemWinIcon;

        public Icon GraphIcon => Resources.GraphIcon;

        /// <summary>
        /// This reuses the scene window icon, so changing SceneWindowIcon also changes the camera
        /// icon.
        /// </summary>
        public Icon CameraIcon => SceneWindowIcon;

        public Image LogoWithText => Resources.MercuryLogo;

        public Image LargeLogo => Resources.MercuryLogo_about;

        public Image SplashScreen => Resources.Splashscreen;
        #endregion
    }
}
