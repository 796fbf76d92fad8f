/*
 * Walks ProjectFilePaths through a real project in a temporary folder: how the data folder and the
 * computed, area and frame files are named, how the camera folders are created, how a saved frame
 * is found again, and how a rename moves both the project and its data. It then checks where
 * AppFilePaths puts application-wide files. Unix turns Windows separators into forward slashes so
 * that paths can be compared here. The folder is deleted in the finally block even when an
 * assertion fails.
 */
using System;
using System.IO;
using System.Linq;
using EvraRen.LicenseManager;
using NUnit.Framework;

namespace EvraRen.Domain.DataTypes.Tests
{
    [TestFixture]
    public class FilePathsTests
    {
        /// <summary>The paths are written with Windows separators; MONO_IOMAP maps them here.</summary>
        private static string Unix(string path) => path.Replace('\\', '/');

        [Test]
        public void ProjectAndApplicationFilesAreNamedAndLaidOutAsTheCodeSays()
        {
            // The GUID in "N" format, 32 hex digits without hyphens, gives each run a folder of
            // its own.
            string folder = Path.Combine(Path.GetTempPath(), "EvraRenProject" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                string projectFile = Path.Combine(folder, "Specimen." + ProjectFilePaths.ProjectFileExtension);
                // The project file has to exist on disk so that the rename below has a file to
                // move.
                File.WriteAllText(projectFile, "project");
                var paths = new ProjectFilePaths(projectFile);
                // The data folder is "Data_" plus the project name without extension, next to the
                // project file; this path is compared without Unix, so it is already built with
                // the platform separator.
                Assert.AreEqual(folder + "/Data_Specimen", paths.ProjectDataDirPath);
                Assert.AreEqual(folder + "/Data_Specimen/ComputedData_1.mbd", Unix(paths.GetComputedDataSingleFilePath(1)));
                // Scene 0 becomes the folder "scene0", and area 7 is padded to six digits before
                // the "-Area" suffix.
                Assert.AreEqual(folder + "/Data_Specimen/scene0/ComputedArea_000007-Area.mbd", Unix(paths.GetComputedAreaSplitFilePath(0, 7, "Area")));
                Assert.AreEqual(folder + "/Data_Specimen/flc.xml", paths.FlcXmlFilePath);

                // Two camera folders; a frame saved in the first is found as the project's image.
                paths.RecreateDirectoryStructure(2);
                // Camera 0 maps to folder cam0, and frame 3 maps to Frame_000003.bmp.
                string frame = Unix(paths.GetFrameFilePath(0, 3));
                Assert.AreEqual(folder + "/Data_Specimen/cam0/Frame_000003.bmp", frame);
                File.WriteAllText(frame, "image");
                Assert.IsTrue(Directory.Exists(Unix(paths.ProjectDataCalibrationDirPath)));
                var images = paths.GetAllImageFilePaths();
                // The result has one entry for each camera folder, including the empty second one.
                Assert.AreEqual(2, images.Length);
                CollectionAssert.AreEqual(new[] { frame }, images[0].Select(Unix));

                string oldName = null;
                // The handler captures the name the project had before the rename.
                paths.ProjectRenamed += (sender, e) => oldName = e.OldProjectFileName;
                paths.RenameProjectIncludingData("Renamed");
                Assert.AreEqual("Specimen", oldName);
                Assert.IsTrue(File.Exists(Unix(paths.ProjectFilePath)));
                // The frame written under the old data folder is now under Data_Renamed, so the
                // data is moved rather than recreated.
                Assert.IsTrue(File.Exists(folder + "/Data_Renamed/cam0/Frame_000003.bmp"));
            }
            finally
            {
                Directory.Delete(folder, true);
            }

            // Only the path endings are checked, because the root comes from the current mapper
            // and the machine.
            var appPaths = new AppFilePaths(RegistrationManager.Instance.CurrentMapper);
            StringAssert.EndsWith("/EvraRen/license_request/license_request.mlr", appPaths.LicenseRequestFile);
            StringAssert.EndsWith("/EvraRen/graphs", appPaths.GraphCustomPresetsFolder);
        }
    }
}
