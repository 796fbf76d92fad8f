using System.IO;
using System.IO.Compression;
using System.Linq;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Repository.Import;
using EvraRen.Domain.Repository.Scenes;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using NUnit.Framework;

namespace EvraRen.Domain.Tests
{
    /// <summary>
    /// Projects are created, saved, closed, opened and copied.
    /// </summary>
    [TestFixture]
    public class ProjectTests : DomainFixture
    {
        /// <summary>
        /// Writes the archive as SaveProject does (which the tests cannot call, having no licence): the storage as
        /// DataContract XML in one entry named after the project.
        /// </summary>
        internal static void WriteArchive(ProjectStorage storage, string path)
        {
            string xml = Path.GetTempFileName();
            ObjectSerializer<ProjectStorage>.Serialize(xml, storage, false);
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
                zip.CreateEntryFromFile(xml, Path.ChangeExtension(Path.GetFileName(path), "xml"));
            File.Delete(xml);
        }

        [Test]
        public void MonoAndStereoProjectsAreCreatedSavedOpenedAndCopied()
        {
            string images = SaveImages(Speckle(), Speckle(1));
            var domain = StartDomain(5, images, images);
            string folder = NewFolder();

            using (var stereo = domain.Create(Path.Combine(folder, "stereo.mpr"), SceneGroupConfigType.Stereo, 2))
            {
                Assert.That(stereo.ProjectStorage.SceneStorages.Single(), Is.TypeOf<StereoSceneStorage>());
                Assert.That(stereo.ProjectStorage.SceneStorages[0].CameraStorages.Count, Is.EqualTo(2));
            }

            // A mono project with a point probe, saved and opened again.
            string path = Path.Combine(folder, "mono.mpr");
            using (var mono = domain.Create(path, SceneGroupConfigType.Mono))
            {
                Assert.That(mono.ProjectStorage.SceneStorages.Single(), Is.TypeOf<MonoSceneStorage>());
                var probe = ReferencePrimitiveBase.Create(PrimitiveType.PointProbe, new[] { new DoublePoint(40, 30) });
                probe.Name = "P1";
                mono.ProjectStorage.SceneStorages[0].CameraStorages[0].ReferenceData.AddPrimitive(probe);
                WriteArchive(mono.ProjectStorage, path);
            }
            // As CloseProject does: the names and ids of the closed project are free again.
            UniqueNameRegister.Instance.Reset();
            domain.Projects.OpenProject(path);
            ProjectStorage opened = domain.Listener.Current.ProjectStorage;
            Assert.That(opened.FilePaths.ProjectFilePath, Is.EqualTo(path));
            Assert.That(opened.SceneStorages.Single(), Is.TypeOf<MonoSceneStorage>());
            var openedProbe = opened.SceneStorages[0].CameraStorages[0].ReferenceData.GetPointProbes().Single();
            Assert.That(openedProbe.Name, Is.EqualTo("P1"));
            Assert.That(openedProbe.Position, Is.EqualTo(new DoublePoint(40, 30)));
            Assert.Throws<System.InvalidOperationException>(() => domain.Projects.OpenProject(path));
            // An import refused while this project is open leaves its names taken.
            var imported = new SceneGroupConfig(SceneGroupConfigType.Mono);
            imported.AddImportedCamera(string.Join(System.Environment.NewLine, Directory.GetFiles(images)));
            Assert.Throws<System.InvalidOperationException>(() => domain.Projects.CreateImportedProject(Path.Combine(folder, "imported.mpr"),
                new PresentationSettings(), new ComputationSettings(), new SceneSetup(new[] { imported }), new FpsTimestampProvider(25), false, false));
            Assert.That(UniqueNameRegister.Instance.IsUnique("P1"), Is.False);

            // Copied as CopyProject does for an empty copy: other paths, the data cleared.
            string copyPath = Path.Combine(folder, "copy.mpr");
            opened.ChangeFilePaths(copyPath, false);
            opened.ReInitialize(false);
            Assert.That(Directory.Exists(opened.FilePaths.ProjectDataDirPath));
            WriteArchive(opened, copyPath);
            domain.Projects.CloseProjectIfAny();
            Assert.That(domain.Listener.Current, Is.Null);
            domain.Projects.OpenProject(copyPath);
            Assert.That(domain.Listener.Current.ProjectStorage.SceneStorages[0].CameraStorages[0].ReferenceData.GetPointProbes().Single().Name, Is.EqualTo("P1"));
            domain.Projects.CloseProjectIfAny();

            // An archive of two entries is refused.
            string twoEntries = Path.Combine(folder, "two.mpr");
            File.Copy(path, twoEntries);
            using (var zip = ZipFile.Open(twoEntries, ZipArchiveMode.Update))
                zip.CreateEntry("second.xml");
            Assert.Throws<IOException>(() => domain.Projects.OpenProject(twoEntries));
            Assert.That(domain.Listener.Current, Is.Null);
        }
    }
}
