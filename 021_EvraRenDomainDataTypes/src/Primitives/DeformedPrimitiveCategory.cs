/*
 * Three kinds of deformed primitive: empty or copied image, or empty world.
 */
namespace EvraRen.Domain.DataTypes.Primitives
{
    public enum DeformedPrimitiveCategory
    {
        EmptyImagePrimitive,
        CopiedImagePrimitive,
        EmptyWorldPrimitive
    }
}
