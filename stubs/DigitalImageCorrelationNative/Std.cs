// Stand-in for the native correlation engine (not available): the containers its wrappers hand pointers to.
using System;
using DigitalImageCorrelationNative;
using Sobriety.Geometry;

namespace std
{
    /// <summary>Points in a fixed order (null where a point has no position) and the triangles between them.</summary>
    public unsafe struct NativeOrderedPoints
    {
        private IntPtr m_points;
        private IntPtr m_triangles;

        public static NativeOrderedPoints* Create(Point3<double>?[] points, Vector3<int>[] triangles)
        {
            NativeOrderedPoints* native = NativeHeap.New<NativeOrderedPoints>();
            native->m_points = NativeHeap.Hold((Point3<double>?[])points.Clone());
            native->m_triangles = NativeHeap.Hold(triangles == null ? new Vector3<int>[0] : (Vector3<int>[])triangles.Clone());
            return native;
        }

        public Point3<double>?[] Points => NativeHeap.Get<Point3<double>?[]>(m_points);

        public Vector3<int>[] Triangles => NativeHeap.Get<Vector3<int>[]>(m_triangles);

        public void Dispose()
        {
            NativeHeap.Release(ref m_points);
            NativeHeap.Release(ref m_triangles);
        }
    }

    /// <summary>A block of items of one size, as the spectrum keeps its elements.</summary>
    public unsafe struct NativeBuffer
    {
        public byte* Items;
        public int Count;
        public int ItemSize;

        public void DeleteAllItems()
        {
            NativeHeap.Delete(Items);
            Items = null;
            Count = 0;
        }
    }

    /// <summary>The shared pointer that holds a point searcher.</summary>
    public unsafe struct PointSearcherSharedPtr
    {
        public dic.PointSearcher* Pointer;
    }
}
