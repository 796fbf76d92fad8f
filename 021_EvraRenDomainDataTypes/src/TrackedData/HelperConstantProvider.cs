/*
 * Serializable holder of three optional material constants and two values derived from them.
 * Lifted nullable arithmetic makes each derived value null whenever an input it uses is null.
 */
using System.Runtime.Serialization;

namespace EvraRen.Domain.DataTypes.TrackedData
{
    [DataContract]
    public class HelperConstantProvider : IHelperConstantProvider
    {
        #region Properties

        /// <summary>
        /// EmitDefaultValue = false leaves null properties out of the serialized output.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public double? YoungsModulusMPa { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public double? PoissonRatio { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public double? InitialThicknessMm { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Returns YoungsModulusMPa / (1 - PoissonRatio²). For example, 200000 and 0.3 give 200000
        /// / 0.91 ≈ 219780.
        /// </summary>
        public double? ComputeEMPaSlashOneMinusPoissonSquared()
        {
            var youngsModulus = YoungsModulusMPa;
            var eMpaDenominator = 1.0 - PoissonRatio * PoissonRatio;
            return youngsModulus / eMpaDenominator;
        }

        /// <summary>
        /// Returns YoungsModulusMPa / (2 (1 + PoissonRatio)). For example, 200000 and 0.3 give
        /// 200000 / 2.6 ≈ 76923.
        /// </summary>
        public double? ComputeGValueMPa()
        {
            var youngsModulus = YoungsModulusMPa;
            var denominator = 2.0 * (1.0 + PoissonRatio);
            return youngsModulus / denominator;
        }

        #endregion
    }
}
