/*
 * Direction whose descriptions are localized through its type converter. Vertical is 0, so
 * default(Direction) is Vertical, not Horizontal.
 */
namespace EvraRen.Domain.Computation.Trackers
{
    using System.ComponentModel;
    using EvraRen.Utilities;

    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum Direction
    {
        [LocalizedDescription("dirHorizontal")]
        Horizontal = 1,

        [LocalizedDescription("dirVertical")]
        Vertical = 0,
    }
}
