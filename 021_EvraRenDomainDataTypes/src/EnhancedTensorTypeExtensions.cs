namespace EvraRen.Domain.DataTypes
{
    using System;

    /// <summary>
    /// Provides extension methods for the <see cref="EnhancedTensorType"/> enum.
    /// </summary>
    public static class EnhancedTensorTypeExtensions
    {
        /// <summary>
        /// Determines if the strain tensor is a deformation type (like total or incremental deformations) or not.
        /// </summary>
        /// <param name="tensorType">Type of the tensor to check.</param>
        /// <returns><see langword="true"/> if the <paramref name="tensorType"/> is a deformation type, <see langword="false"/> otherwise.</returns>
        public static bool IsDeformation(this EnhancedTensorType tensorType)
        {
            // Only these three tensor types count as deformations; any other value, including one
            // added to the enum later, returns false until it is listed here.
            return tensorType == EnhancedTensorType.RightCauchyGreen
                   || tensorType == EnhancedTensorType.LeftCauchyGreen
                   || tensorType == EnhancedTensorType.Finger;
        }
    }
}
