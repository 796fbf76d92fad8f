/*
 * Checks the three settings classes. Each one, after a round trip through its own serializer or
 * after Clone, must report no changed group through CompareAndNotifyChanges. A change deep inside
 * a clone must be reported as its single top-level group and must leave the original untouched.
 * Browsable flags must follow the licence, and a value stored in a DataContract file must load
 * instead of the default.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Utilities;
using NUnit.Framework;

namespace EvraRen.Domain.DataTypes.Tests
{
    [TestFixture]
    public class SettingsTests
    {
        /// <summary>
        /// Through the serialization each settings class is stored with: DataContract for the
        /// project's settings, XML (the application settings file) for the system settings.
        /// </summary>
        private static object RoundTrip(object settings)
        {
            using (var stream = new MemoryStream())
            {
                // SystemSettings goes through XmlSerializer, and every other class through
                // DataContractSerializer.
                if (settings is SystemSettings)
                {
                    var xml = new XmlSerializer(settings.GetType());
                    xml.Serialize(stream, settings);
                    // Writing leaves the stream at its end, so it is rewound before reading.
                    stream.Position = 0;
                    return xml.Deserialize(stream);
                }
                var serializer = new DataContractSerializer(settings.GetType());
                serializer.WriteObject(stream, settings);
                stream.Position = 0;
                return serializer.ReadObject(stream);
            }
        }

        /// <summary>The groups that CompareAndNotifyChanges reports as changed.</summary>
        private static List<string> Changes(ISettingsWithHistory settings, object other)
        {
            var changes = new List<string>();
            // Each concrete class's PropertyChanged is subscribed to, and each reported group name
            // is recorded as a string.
            switch (settings)
            {
                case SystemSettings s: s.PropertyChanged += (sender, name) => changes.Add(name.ToString()); break;
                case ComputationSettings c: c.PropertyChanged += (sender, name) => changes.Add(name.ToString()); break;
                case PresentationSettings p: p.PropertyChanged += (sender, name) => changes.Add(name.ToString()); break;
            }
            // One event is raised for each group in which the two objects differ.
            settings.CompareAndNotifyChanges(other);
            return changes;
        }

        [Test]
        public void SettingsRoundTripCloneAndShowOnlyLicensedProperties()
        {
            foreach (ISettingsWithHistory settings in new ISettingsWithHistory[] { new SystemSettings(), new ComputationSettings(), new PresentationSettings() })
            {
                // The type name is the assertion message, so a failure names the class.
                CollectionAssert.IsEmpty(Changes(settings, RoundTrip(settings)), settings.GetType().Name);
                CollectionAssert.IsEmpty(Changes(settings, settings.Clone()), settings.GetType().Name);
            }

            var computation = new ComputationSettings();
            var clone = (ComputationSettings)computation.Clone();
            // The change sits two levels down, inside the correlation parameters.
            clone.CorrelationParameters.CorrelationInTimeParameters.TemplateSizeWidth += 10;
            // Only the top-level group is reported, not the nested property.
            CollectionAssert.AreEqual(new[] { nameof(ComputationSettingPropertyName.CorrelationParameters) }, Changes(computation, clone));
            // The original keeps its width, so Clone copied the nested objects rather than sharing
            // them.
            Assert.AreNotEqual(computation.CorrelationParameters.CorrelationInTimeParameters.TemplateSizeWidth,
                clone.CorrelationParameters.CorrelationInTimeParameters.TemplateSizeWidth);

            // Without a licence: a property bound to a feature stays hidden, one that asks only
            // for full UI access is shown.
            SystemSettings.InitializeBrowsableAttributes(true);
            ComputationSettings.InitializeBrowsableAttributes(true);
            PresentationSettings.InitializeBrowsableAttributes(true);
            // ComputeAllValues is tied to a feature, so it stays hidden without a licence.
            Assert.IsFalse(TypeDescriptor.GetProperties(typeof(FullFieldMeasurementParameters))[nameof(FullFieldMeasurementParameters.ComputeAllValues)].IsBrowsable);
            // RequestPassword asks only for full UI access, so it is shown.
            Assert.IsTrue(TypeDescriptor.GetProperties(typeof(ApplicationParameters))[nameof(ApplicationParameters.RequestPassword)].IsBrowsable);
        }

        [Test]
        public void StoredPostProcessingParametersLoadAsStored()
        {
            var serializer = new DataContractSerializer(typeof(PresentationSettings));
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, new PresentationSettings());
                string xml = System.Text.Encoding.UTF8.GetString(stream.ToArray());
                // This check makes sure the Replace below really finds the default value 1 in the
                // serialized text.
                Assert.That(xml, Does.Contain("<VectorDensity>1</VectorDensity>"));
                xml = xml.Replace("<VectorDensity>1</VectorDensity>", "<VectorDensity>0</VectorDensity>");
                using (var stored = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml)))
                {
                    var loaded = (PresentationSettings)serializer.ReadObject(stored);
                    // The edited text stands for a stored file, and the stored 0 wins over the
                    // default 1.
                    Assert.AreEqual(0, loaded.PostProcessingParameters.VectorDensity);
                }
            }
        }
    }
}
