/*
 * A line primitive with a settable cross-section area for stress.
 */
namespace EvraRen.Domain.DataTypes.Primitives
{
    public interface IStressableLine
    {
        double CrossSectionArea { get; set; }
    }
}
