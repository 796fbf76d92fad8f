using System.Drawing;

namespace EvraRen.LicenseManager
{
    /// <summary>
    /// An edition of the product: its branding, and which features the current licence switches
    /// on. RegistrationManager imports one through MEF from the Licensing.*.dll beside it.
    /// </summary>
    public interface ILicenseMapper
    {
        /// <summary>
        /// Takes the modules and additional features of a newly applied licence.
        /// </summary>
        void Initialize(LicenseModuleType modules, LicensedFeature[] additionalFeatures);

        bool GetFeatureBool(LicensedFeature feature);

        string ProductName { get; }

        string ProductHomePage { get; }

        string ProductDownloadsPage { get; }

        /// <summary>
        /// Empty when the edition offers no update check.
        /// </summary>
        string ProductVersionPage { get; }

        string ProductVendor { get; }

        string LicenseRequestMailAddress { get; }

        string ExamplesUrl { get; }

        bool IsOemSoftware { get; }

        string OemLabelCustomText { get; }

        bool OemLabelVisible { get; }

        bool CopyrightLabelVisible { get; }

        bool HelpAvailable { get; }

        bool ExamplesAvailable { get; }

        Icon MainWindowIcon { get; }

        Icon SceneWindowIcon { get; }

        Icon CameraCalibrationWinIcon { get; }

        Icon CoordinateSystemWinIcon { get; }

        Icon GraphIcon { get; }

        Icon CameraIcon { get; }

        Image LogoWithText { get; }

        Image LargeLogo { get; }

        Image SplashScreen { get; }
    }
}
