/*
 * Holds optional material constants as nullable doubles and offers two computations whose results
 * are also nullable.
 */
namespace EvraRen.Domain.DataTypes.TrackedData
{
    public interface IHelperConstantProvider
    {
        double? YoungsModulusMPa { get; set; }
        double? PoissonRatio { get; set; }
        double? InitialThicknessMm { get; set; }

        double? ComputeEMPaSlashOneMinusPoissonSquared();
        double? ComputeGValueMPa();
    }
}
