using System;
using DigitalImageCorrelation;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;

namespace EvraRen.Domain.Computation.Computers
{
    /// <summary>
    /// Provides access to DIC computed tensor data.
    /// </summary>
    internal static class TensorExtensions
    {
        /// <summary>
        /// Gets the principal (maximum) vector of the tensor/<paramref name="type"/>.
        /// </summary>
        public static DoublePoint GetPrincipalVector(this ITensor tensor, GraphDataValueType type)
        {
            // Scales the unit principal direction by the value, so the vector's length equals the
            // value. Types with no direction give an invalid point.
            return tensor.GetValue(type)*tensor.GetPrincipalDirection(type);
        }
    }

    /// <summary>
    /// Provides a generic interface for accessing individual tensor members.
    /// </summary>
    internal interface ITensor
    {
        /// <summary>
        /// Gets the value at the requested <paramref name="type"/> of the tensor.
        /// </summary>
        /// <param name="type">The tensor value type which should be accessed.</param>
        /// <returns>The requested value; <c>null</c> if invalid or not available.</returns>
        double? GetValue(GraphDataValueType type);

        /// <summary>
        /// Gets the direction of main (maximum) direction at the requested <paramref name="type"/> of the tensor.
        /// </summary>
        /// <param name="type">The tensor value type which should be accessed.</param>
        /// <returns>A unit vector representing the requested direction; Otherwise, <see cref="DoublePoint.Invalid"/> if not available.</returns>
        DoublePoint GetPrincipalDirection(GraphDataValueType type);
    }

    /// <summary>
    /// Wraps a 2D tensor from the DIC library; a null tensor gives null values and invalid
    /// directions.
    /// </summary>
    internal class TensorXy : ITensor
    {
        private readonly TensorXY _dicTensor;

        public TensorXy(TensorXY dicTensor)
        {
            _dicTensor = dicTensor;
        }

        public double? GetValue(GraphDataValueType type)
        {
            if (_dicTensor == null)
            {
                return null;
            }

            // Types without a 2D component, such as Z terms or stresses, return null.
            switch (type)
            {
                case GraphDataValueType.StrainE1:
                    return _dicTensor.E1;
                case GraphDataValueType.StrainE2:
                    return _dicTensor.E2;
                case GraphDataValueType.StrainExx:
                    return _dicTensor.Exx;
                case GraphDataValueType.StrainEyy:
                    return _dicTensor.Eyy;
                case GraphDataValueType.StrainExy:
                    return _dicTensor.Exy;
                default:
                    return null;
            }
        }

        public DoublePoint GetPrincipalDirection(GraphDataValueType type)
        {
            if (_dicTensor == null)
            {
                return DoublePoint.Invalid;
            }

            switch (type)
            {
                case GraphDataValueType.StrainE1:
                    return new DoublePoint(_dicTensor.DirectionE1);
                case GraphDataValueType.StrainE2:
                    return new DoublePoint(_dicTensor.DirectionE2);
                default:
                    return DoublePoint.Invalid;
            }
        }
    }

    /// <summary>
    /// Wraps a 3D tensor from the DIC library; a null tensor gives null values and invalid
    /// directions.
    /// </summary>
    internal class TensorXyz : ITensor
    {
        private readonly TensorXYZ _dicTensor;

        public TensorXyz(TensorXYZ dicTensor)
        {
            _dicTensor = dicTensor;
        }

        public double? GetValue(GraphDataValueType type)
        {
            if (_dicTensor == null)
            {
                return null;
            }

            switch (type)
            {
                case GraphDataValueType.StrainE1:
                    return _dicTensor.E1;
                case GraphDataValueType.StrainE2:
                    return _dicTensor.E2;
                case GraphDataValueType.StrainE3:
                    return _dicTensor.E3;
                case GraphDataValueType.StrainExx:
                    return _dicTensor.Exx;
                case GraphDataValueType.StrainEyy:
                    return _dicTensor.Eyy;
                case GraphDataValueType.StrainEzz:
                    return _dicTensor.Ezz;
                case GraphDataValueType.StrainExy:
                    return _dicTensor.Exy;
                case GraphDataValueType.StrainExz:
                    return _dicTensor.Exz;
                case GraphDataValueType.StrainEyz:
                    return _dicTensor.Eyz;
                case GraphDataValueType.TrescaStrain:
                    // Two thirds of the difference between the first and third principal values;
                    // e.g. E1 = 0.03 and E3 = 0.0 gives 0.02.
                    return (_dicTensor.E1 - _dicTensor.E3) * 2.0 / 3.0;
                case GraphDataValueType.VonMisesStrain:
                    // Root of the summed squared principal differences times sqrt(2)/3; e.g. E1 =
                    // 0.03 and E2 = E3 = 0 gives sqrt(0.0018)·sqrt(2)/3 = 0.02.
                    return Math.Sqrt(Math.Pow(_dicTensor.E1 - _dicTensor.E2, 2) + Math.Pow(_dicTensor.E2 - _dicTensor.E3, 2) + Math.Pow(_dicTensor.E3 - _dicTensor.E1, 2)) * Math.Sqrt(2.0) / 3.0;
                default:
                    return null;
            }
        }

        public DoublePoint GetPrincipalDirection(GraphDataValueType type)
        {
            if (_dicTensor == null)
            {
                return DoublePoint.Invalid;
            }

            // Only principal types have a direction; tensor components and stresses return an
            // invalid point.
            switch (type)
            {
                case GraphDataValueType.StrainE1:
                    return new DoublePoint(_dicTensor.DirectionE1);
                case GraphDataValueType.StrainE2:
                    return new DoublePoint(_dicTensor.DirectionE2);
                case GraphDataValueType.StrainE3:
                    return new DoublePoint(_dicTensor.DirectionE3);
                default:
                    return DoublePoint.Invalid;
            }
        }
    }

}
