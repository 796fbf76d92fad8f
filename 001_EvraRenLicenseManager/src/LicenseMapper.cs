using System.Collections.Generic;
using EvraRen.Utilities;

namespace EvraRen.LicenseManager
{
    /// <summary>
    /// Feature logic shared by every edition: a feature is on when one of the licence's modules
    /// brings it or the licence lists it as an additional feature. Before a licence is applied
    /// every feature is off.
    /// </summary>
    public abstract class LicenseMapper
    {
        /// <summary>
        /// Each camera kit module expects its cameras to be connected.
        /// </summary>
        private static readonly Dictionary<LicenseModuleType, LicensedFeature[]> ModuleFeatures =
            new Dictionary<LicenseModuleType, LicensedFeature[]>
            {
                { LicenseModuleType.TEU300, new[] { LicensedFeature.CamerasNeeded } },
                { LicenseModuleType.TEUA5090, new[] { LicensedFeature.CamerasNeeded } },
                { LicenseModuleType.TEUA2A, new[] { LicensedFeature.CamerasNeeded } },
                { LicenseModuleType.TU35100M, new[] { LicensedFeature.CamerasNeeded } }
            };

        private volatile HashSet<LicensedFeature> _features = new HashSet<LicensedFeature>();

        /// <summary>
        /// Replaces the features of the previous licence as a whole.
        /// </summary>
        public void Initialize(LicenseModuleType modules, LicensedFeature[] additionalFeatures)
        {
            var features = new HashSet<LicensedFeature>(additionalFeatures ?? new LicensedFeature[0]);
            foreach (LicenseModuleType module in modules.EnumerateFlags())
            {
                if (ModuleFeatures.TryGetValue(module, out var moduleFeatures))
                    features.UnionWith(moduleFeatures);
            }

            _features = features;
        }

        protected bool GetFeatureBool(LicensedFeature feature)
        {
            return _features.Contains(feature);
        }
    }
}
