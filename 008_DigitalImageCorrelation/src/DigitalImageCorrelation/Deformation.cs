using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Drawing.Drawing2D;
using Sobriety.Geometry;

namespace DigitalImageCorrelation
{
    /// <summary>
    /// Тензор деформаций 2D.
    /// </summary>
    public class TensorXY
    {
        /// <summary>
        /// Тензор деформаций 2D.
        /// </summary>
        public TensorXY()
        {
        }

        /// <summary>
        /// Тензор деформаций.
        /// </summary>
        public double Exx;

        /// <summary>
        /// Тензор деформаций.
        /// </summary>
        public double Exy;

        /// <summary>
        /// Тензор деформаций.
        /// </summary>
        public double Eyy;

        /// <summary>
        /// Значение главной деформации E1.
        /// </summary>
        public double E1;

        /// <summary>
        /// Значение главной деформации E2.
        /// </summary>
        public double E2;

        /// <summary>
        /// Направление главной деформации E1.
        /// </summary>
        public Vector2<double> DirectionE1;

        /// <summary>
        /// Направление главной деформации E2.
        /// </summary>
        public Vector2<double> DirectionE2;
    }

    /// <summary>
    /// Тензор деформаций поверхности.
    /// </summary>
    public class TensorSurface
    {
        /// <summary>
        /// Тензор деформаций поверхности.
        /// </summary>
        public TensorSurface()
        {
        }

        /// <summary>
        /// Значение главной деформации E1.
        /// </summary>
        public double E1;

        /// <summary>
        /// Значение главной деформации E2.
        /// </summary>
        public double E2;

        /// <summary>
        /// Направление главной деформации E1.
        /// </summary>
        public Vector3<double> DirectionE1;

        /// <summary>
        /// Направление главной деформации E2.
        /// </summary>
        public Vector3<double> DirectionE2;
    }

    /// <summary>
    /// Тензор деформаций 3D.
    /// </summary>
    public class TensorXYZ
    {
        /// <summary>
        /// Тензор деформаций 3D.
        /// </summary>
        public TensorXYZ()
        {
        }

        /// <summary>
        /// Тензор деформаций.
        /// </summary>
        public double Exx;

        /// <summary>
        /// Тензор деформаций.
        /// </summary>
        public double Exy;

        /// <summary>
        /// Тензор деформаций.
        /// </summary>
        public double Exz;

        /// <summary>
        /// Тензор деформаций.
        /// </summary>
        public double Eyy;

        /// <summary>
        /// Тензор деформаций.
        /// </summary>
        public double Eyz;

        /// <summary>
        /// Тензор деформаций.
        /// </summary>
        public double Ezz;

        /// <summary>
        /// Значение главной деформации E1.
        /// </summary>
        public double E1;

        /// <summary>
        /// Значение главной деформации E2.
        /// </summary>
        public double E2;

        /// <summary>
        /// Значение главной деформации E3.
        /// </summary>
        public double E3;

        /// <summary>
        /// Направление главной деформации E1.
        /// </summary>
        public Vector3<double> DirectionE1;

        /// <summary>
        /// Направление главной деформации E2.
        /// </summary>
        public Vector3<double> DirectionE2;

        /// <summary>
        /// Направление главной деформации E3.
        /// </summary>
        public Vector3<double> DirectionE3;
    }

    /// <summary>
    /// Параметры вычисления локальной деформации.
    /// </summary>
    public class DeformationComputationParams
    {
        private double minDimension;

        /// <summary>
        /// Параметры вычисления локальной деформации.
        /// </summary>
        public DeformationComputationParams()
        {
            // Zero is the default until a caller sets a minimum size.
            this.minDimension = default(double);
        }

        /// <summary>
        /// Минимально-вычисляемый размер деформационного квадрата в единицах, обратных к pixel-density.
        /// </summary>
        public double MinDimension
        {
            get
            {
                return this.minDimension;
            }
            set
            {
                this.minDimension = value;
            }
        }

        /// <summary>
        /// Преобразует в параметры вычислитеяя в нативные структуры.
        /// </summary>
        /// <param name="native">Указатель на буфер для нативных структур.</param>
        unsafe internal void ToNative(dic.DeformationComputationParams* native)
        {
            *(double*)(native) = this.minDimension;
        }

        /// <summary>
        /// Преобразует в нативные структуры.
        /// </summary>
        /// <param name="instance">Указатель на буфер для нативных структур.</param>
        unsafe internal dic.DeformationComputationParams* ToNativeInto(dic.DeformationComputationParams* instance)
        {
            *(double*)(instance) = this.minDimension;
            // The same buffer the caller passed in is returned, so the call can be chained where a
            // native parameter pointer is expected.
            return instance;
        }
    }

    /// <summary>
    /// Параметры вычисления локальной деформации.
    /// </summary>
    public class FullfieldDeformationComputationParams : DeformationComputationParams
    {
        private uint minUsedNeighbors;
        private uint minValidNeighbors;
        private double usedNeighborhoodRadius;
        /// <summary>
        /// This and the neighbour settings above are not written by the base ToNative, which writes
        /// only the leading double.
        /// </summary>
        private bool allowUncomputedPositions;

        /// <summary>
        /// Минимальное число соседних точек для участия в вычислении локальной деформации в данной точке.
        /// </summary>
        public uint MinUsedNeighbors
        {
            get
            {
                return this.minUsedNeighbors;
            }
            set
            {
                this.minUsedNeighbors = value;
            }
        }

        /// <summary>
        /// Минимальное число соседних точек для вычисления локальной деформации в данной точке.
        /// </summary>
        public uint MinValidNeighbors
        {
            get
            {
                return this.minValidNeighbors;
            }
            set
            {
                this.minValidNeighbors = value;
            }
        }

        /// <summary>
        /// Радиус окружности для поиска соседей в единицах, обратных к pixel-density.
        /// </summary>
        public double UsedNeighborhoodRadius
        {
            get
            {
                return this.usedNeighborhoodRadius;
            }
            set
            {
                this.usedNeighborhoodRadius = value;
            }
        }

        /// <summary>
        /// Разрешить невычисленные позиции.
        /// </summary>
        public bool AllowUncomputedPositions
        {
        [return: MarshalAs(UnmanagedType.U1)]
        get { return this.allowUncomputedPositions; }
        [param: MarshalAs(UnmanagedType.U1)]
        set { this.allowUncomputedPositions = value; }
        }
    }

    /// <summary>
    /// Полигон.
    /// </summary>
    public class OrderedNullablePoints3D : IDisposable
    {
        private bool _isDisposed;
        private bool _isFinilized;
        unsafe private std.NativeOrderedPoints* m_native;
        private ICollection<Point3<double>?> m_points;
        private ICollection<Vector3<int>> m_triangles;

        /// <summary>
        /// Полигон.
        /// </summary>
        unsafe internal OrderedNullablePoints3D(std.NativeOrderedPoints* instance)
        {
            // A null native list is refused, so a null m_native here always means Dispose has
            // already run.
            if (instance == null)
                throw new ArgumentNullException("instance");
            this.m_native = instance;
        }

        /// <summary>
        /// Points in their order (null where a point has no position) and the triangles between them (point indices).
        /// </summary>
        unsafe public static OrderedNullablePoints3D Create(Point3<double>?[] points, Vector3<int>[] triangles)
        {
            if (points == null)
                throw new ArgumentNullException("points");
            return new OrderedNullablePoints3D(std.NativeOrderedPoints.Create(points, triangles));
        }

        unsafe internal std.NativeOrderedPoints* GetNative()
        {
            std.NativeOrderedPoints* native = this.m_native;
            if (native == null)
                throw new ObjectDisposedException("OrderedNullablePoints3D");
            return native;
        }

        unsafe private void DisposeManaged()
        {
            if (this.m_native != null)
            {
                DisposeUnmanaged();
                this.IsDisposed = true;
            }
        }

        /// <summary>
        /// Индикатор освобождения управляемых ресурсов.
        /// </summary>
        public bool IsDisposed
        {
        [return: MarshalAs(UnmanagedType.U1)]
        get { return this._isDisposed; }
        [param: MarshalAs(UnmanagedType.U1)]
        set { this._isDisposed = value; }
        }

        /// <summary>
        /// Индикатор освобождения неуправляемых ресурсов.
        /// </summary>
        public bool IsFinilized
        {
        [return: MarshalAs(UnmanagedType.U1)]
        get { return this._isFinilized; }
        [param: MarshalAs(UnmanagedType.U1)]
        set { this._isFinilized = value; }
        }

        unsafe private void DisposeUnmanaged()
        {
            std.NativeOrderedPoints* liveNative;
            std.NativeOrderedPoints* native = this.m_native;
            if (native != null)
            {
                // The native list is disposed first and only then deleted; deleting it first would
                // leave the dispose call working on freed memory.
                liveNative = native;
                Utils.dispose_NativeOrderedPoints_PTR(liveNative);
                Utils.delete_NativeOrderedPoints_PTR( liveNative);
            }
            // Clearing the pointer makes GetNative throw ObjectDisposedException from now on.
            this.m_native = null;
            this.IsFinilized = true;
        }

        /// <summary>
        /// Точки.
        /// </summary>
        public ICollection<Point3<double>?> Points
        {
            get
            {
                // No code here ever assigns m_points or m_triangles, so these getters return null.
                return this.m_points;
            }
        }

        /// <summary>
        /// Треугольники.
        /// </summary>
        public ICollection<Vector3<int>> Triangles
        {
            get
            {
                return this.m_triangles;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
                DisposeManaged();
            else
            {
                // The finalizer path releases only native memory.
                DisposeUnmanaged();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~OrderedNullablePoints3D()
        {
            this.Dispose(false);
        }
    }
}
