using System;
using System.IO;
using System.Linq;
using System.Reflection;
using log4net;
using EvraRen.LicenseManager;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes
{
    public class AppFilePaths
    {
        private readonly string _logFileName = "log";
        private readonly string _flcLogFileName = "log.flc";
        private readonly string _logFileExtension = "txt";
        public readonly string TestingProcedureFileExtension = "mtp";
        public readonly string ExpressionFileExtension = "mxp";
        public readonly string GraphPresetFileExtension = "mgp";
        public readonly string ValueFilterFileExtension = "mvf";
        public readonly string LicenseRequestFileExtension = "mlr";
        public readonly string LicenseRequestFileName = "license_request";
        public readonly string Testers32BProcessExeName = "Domain.Testers32bProcess.exe";
        private readonly string _pdfManualFileName = "EvraRen_Reference_Handbook.pdf";
        public readonly string AppIconFileName = "Logo.ico";
        public readonly string ExampleImageDataFolderName = "image_data";
        private readonly string _appDocumentsFolder = "Documents";

        public readonly string[] SupportedCameraCalibrationExtensionsWithDot = { ".xml", ".v3d" };

        private readonly string[] _supportedImageFilesExtensions = { "bmp", "jpeg", "jpg", "jpe", "jp2", "png", "pbm", "tiff", "tif", "pgm", "ppm", "sr", "ras", "dib" };

        public AppFilePaths(ILicenseMapper licenseMapper)
        {
            string productNameNoSpaces = licenseMapper.ProductName.ReplaceInvalidCharacters();
            BaseDataFolder = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                productNameNoSpaces);
        }

        public void PrepareFolders()
        {
            FileManager.CreateFolderIfNotExists(BaseDataFolder);
            FileManager.CreateFolderIfNotExists(LogFolder);
            FileManager.CreateFolderIfNotExists(ExpressionsFolder);
            FileManager.CreateFolderIfNotExists(ExamplesDefaultFolder);
            FileManager.CreateFolderIfNotExists(TestingProceduresFolder);
            FileManager.CreateFolderIfNotExists(GraphCustomPresetsFolder);
            FileManager.CreateFolderIfNotExists(ValueFiltersFolder);
            FileManager.CreateFolderIfNotExists(LicenseRequestFileFolder);
        }

        private string BaseDataFolder { get; }

        private string LogFolder => Path.Combine(BaseDataFolder, "log");
        public string TestingProceduresFolder => Path.Combine(BaseDataFolder, "procedures");
        public string ExpressionsFolder => Path.Combine(BaseDataFolder, "expressions");
        public string ExamplesDefaultFolder => Path.Combine(BaseDataFolder, "examples");
        public string GraphCustomPresetsFolder => Path.Combine(BaseDataFolder, "graphs");
        public string ValueFiltersFolder => Path.Combine(BaseDataFolder, "filters");
        public string LicenseRequestFileFolder => Path.Combine(BaseDataFolder, "license_request");
        public string GraphDefaultPresetsFolder => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DefaultGraphs");

        public string LogFile => Path.Combine(LogFolder, _logFileName + "." + _logFileExtension);

        public string FlcLogFile => Path.Combine(LogFolder, _flcLogFileName + "." + _logFileExtension);

        public string ExampleImagesArchiveName => ExampleImageDataFolderName + ".zip";

        public string PdfManualFilePath => Path.Combine(_appDocumentsFolder, _pdfManualFileName);

        public string LicenseRequestFile => Path.Combine(LicenseRequestFileFolder, LicenseRequestFileName + "." + LicenseRequestFileExtension);

        #region METHODS

        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public string GetImageFilesFromDirectory(string imageDirPath)
        {
            string[] imageFilesPath = null;
            foreach (string imageFileExtension in _supportedImageFilesExtensions)
            {
                try
                {
                    imageFilesPath = FileManager.GetFilesInDirectoryByExtension(imageDirPath, imageFileExtension);
                    if (imageFilesPath?.Length > 0)
                    {
                        break;
                    }
                }
                catch (Exception ex)
                {
                    Log.Warn("Failed to list files in directory with '" + imageFileExtension + "' extension.", ex);
                }
            }
            return (imageFilesPath == null || imageFilesPath.Length == 0) ? string.Empty : string.Join(Environment.NewLine, imageFilesPath);
        }

        #endregion
    }
}
