/*
 * Covers procedure storage. One test writes a serialized procedure into a fresh temporary folder,
 * has the singleton TestingProcedureManager load it and select it as active, then adds a procedure
 * under a name already in use. The other test edits serialized XML to check how a zero cycle
 * frequency is loaded.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using EvraRen.Utilities;
using NUnit.Framework;

namespace EvraRen.Domain.Testers.Tests
{
    [TestFixture]
    public class TestingProcedureManagerTest
    {
        [Test]
        public void ProcedurePresetsAreLoadedSelectedAndSaved()
        {
            // A GUID in the folder name keeps runs apart; the finally block deletes the folder
            // with its files.
            string folder = Path.Combine(Path.GetTempPath(), "EvraRenProcedures" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                var saved = new TestingProcedure { Name = "Tensile" };
                saved.SpecimenParameters.Specimen = new TubeSpecimen { InnerDiameter = 3, OuterDiameter = 5 };
                saved.CycleParameters.WaveForm = WaveForm.Triangle;
                saved.PreloadParameters.LoadUnit = TestControlUnits.ForceUnits[1];
                ObjectSerializer<TestingProcedure>.Serialize(Path.Combine(folder, "Tensile.proc"), saved);

                TestingProcedureManager manager = TestingProcedureManager.Instance;
                // The active name is passed in lower case against the stored "Tensile", so the
                // test relies on selection matching it regardless of case.
                manager.Initialize(folder, "proc", "tensile");

                Assert.AreEqual(saved, manager.ActiveProcedure);
                // Equal but not the same instance: the active procedure is read back from the
                // file, not taken from the object that was written.
                Assert.AreNotSame(saved, manager.ActiveProcedure);

                // A new procedure under a name in use gets a unique name and its own file.
                var added = new TestingProcedure { Name = "Tensile" };
                manager.AddTestingProcedure(added);
                // The clashing name gets "(1)" appended, and the new file is named after the new
                // name with the manager's extension.
                Assert.AreEqual("Tensile(1)", added.Name);
                Assert.AreEqual(added, manager.LoadFromFile(Path.Combine(folder, "Tensile(1).proc")));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Test]
        public void AProcedureStoredWithAZeroCycleFrequencyLoadsWithTheDefaultFrequency()
        {
            string xml = ObjectSerializer<TestingProcedure>.Serialize(new TestingProcedure { Name = "Cycle" });
            // A default procedure serializes its cycle frequency as 1. The regex rewrites every
            // element ending in Frequency with value 1 to hold 0.
            xml = Regex.Replace(xml, "Frequency>1<", "Frequency>0<");

            // Loading must restore the default 1.0 rather than keep the stored 0.
            Assert.AreEqual(1.0, ObjectSerializer<TestingProcedure>.DeserializeFromString(xml).CycleParameters.Frequency);
        }
    }
}
