/*
 * Two settable crack options: a shortening switch and an angle measurement distance.
 */
namespace EvraRen.Domain.DataTypes.Primitives
{
    public interface ICrackInfo
    {
        bool PreventShortening { get; set; }
        double AngleMeasurementDistance { get; set; }
    }
}
