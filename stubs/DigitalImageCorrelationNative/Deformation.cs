// Stand-in for the native correlation engine (not available): deformation of point neighbourhoods and the strain
// tensors of continuum mechanics. A neighbourhood's deformation gradient F is fitted by least squares to the
// reference and current positions of its points; with C = F^T F = sum(l_k^2 N_k N_k^T) each tensor type is
// sum(f(l_k) d_k d_k^T), where d_k is the reference direction N_k (material tensors) or the current direction
// F N_k / l_k (spatial tensors).
using System;
using System.Collections.Generic;
using System.Linq;
using DigitalImageCorrelationNative;
using Sobriety.Geometry;

namespace dic
{
    /// <summary>
    /// DeformationComputer fits one point group. It checks that the reference and current arrays
    /// pair up, gives an unfitted result when the reference points span less than MinDimension, and
    /// otherwise hands the pairs to Strain for the XY or surface fit. IDeformationRecomputer.Create
    /// builds the Neighbourhoods of a whole grid once and keeps them behind a NativeHeap handle,
    /// which Release gives back. Each recompute call gathers every point's pairs from the given
    /// current positions and fits them, with an unfitted result wherever Gather refuses.
    /// XYDeformation and SurfaceDeformation turn a fitted gradient into principal values,
    /// directions and components through Strain.
    /// </summary>
    public struct DeformationComputationParams
    {
        /// <summary>Smallest extent of a neighbourhood, in scene units.</summary>
        public double MinDimension;
    }

    public struct FullfieldDeformationComputationParams
    {
        public DeformationComputationParams Base;
        public uint MinUsedNeighbors;
        public uint MinValidNeighbors;
        public double UsedNeighborhoodRadius;
        public bool AllowUncomputedPositions;
    }

    public struct StrainTensor2D
    {
        public double Exx, Exy, Eyy, E1, E2, D1X, D1Y, D2X, D2Y;
    }

    public struct StrainTensorSurface
    {
        public double E1, E2, D1X, D1Y, D1Z, D2X, D2Y, D2Z;
    }

    public struct StrainTensor3D
    {
        public double Exx, Exy, Exz, Eyy, Eyz, Ezz, E1, E2, E3, D1X, D1Y, D1Z, D2X, D2Y, D2Z, D3X, D3Y, D3Z;
    }

    /// <summary>In-plane deformation gradient of a neighbourhood.</summary>
    public struct XYDeformation
    {
        public bool Valid;
        public double F00, F01, F10, F11;

        /// <summary>Centres of the reference and current points: x' = F·(x - reference) + current.</summary>
        public double ReferenceX, ReferenceY, CurrentX, CurrentY;

        /// <summary>The tensor of the given type (numbered as the wrappers' TensorType).</summary>
        public StrainTensor2D Compute(int tensorType)
        {
            var f = new[,] { { F00, F01 }, { F10, F11 } };
            Strain.Principal(f, 2, tensorType, out double[] values, out double[][] directions);
            double[,] e = Strain.Assemble(values, directions, 2);
            return new StrainTensor2D
            {
                Exx = e[0, 0], Exy = e[0, 1], Eyy = e[1, 1], E1 = values[0], E2 = values[1],
                D1X = directions[0][0], D1Y = directions[0][1], D2X = directions[1][0], D2Y = directions[1][1],
            };
        }
    }

    /// <summary>Deformation of a surface neighbourhood: gradient G (3x2, row-major) over its reference tangent frame.</summary>
    public unsafe struct SurfaceDeformation
    {
        public bool Valid;
        public fixed double G[6];
        public fixed double T1[3];
        public fixed double T2[3];
        public fixed double N[3];

        public StrainTensorSurface Compute(int tensorType)
        {
            Principal(tensorType, out double[] values, out double[][] directions);
            return new StrainTensorSurface
            {
                E1 = values[0], E2 = values[1],
                D1X = directions[0][0], D1Y = directions[0][1], D1Z = directions[0][2],
                D2X = directions[1][0], D2Y = directions[1][1], D2Z = directions[1][2],
            };
        }

        /// <summary>
        /// The tensor in scene XYZ. The thickness stretch follows from constant volume, l3 = 1 / (l1 l2), along the
        /// surface normal.
        /// </summary>
        public StrainTensor3D ComputeInXYZ(int tensorType)
        {
            Principal(tensorType, out double[] inPlane, out double[][] directions);
            double[,] g = Gradient();
            double l1 = Math.Sqrt(Strain.Stretch2(g, 0)), l2 = Math.Sqrt(Strain.Stretch2(g, 1));
            double[] normal;
            if (Strain.IsSpatial(tensorType))
            {
                normal = Strain.Normalise(Strain.Cross(new[] { g[0, 0], g[1, 0], g[2, 0] }, new[] { g[0, 1], g[1, 1], g[2, 1] }));
            }
            else
            {
                fixed (double* n = N)
                {
                    normal = new[] { n[0], n[1], n[2] };
                }
            }
            var values = new[] { inPlane[0], inPlane[1], Strain.Measure(tensorType, 1 / (l1 * l2)) };
            var dirs = new[] { directions[0], directions[1], normal };
            double[,] e = Strain.Assemble(values, dirs, 3);
            int[] order = Enumerable.Range(0, 3).OrderByDescending(k => values[k]).ToArray();
            return new StrainTensor3D
            {
                Exx = e[0, 0], Exy = e[0, 1], Exz = e[0, 2], Eyy = e[1, 1], Eyz = e[1, 2], Ezz = e[2, 2],
                E1 = values[order[0]], E2 = values[order[1]], E3 = values[order[2]],
                D1X = dirs[order[0]][0], D1Y = dirs[order[0]][1], D1Z = dirs[order[0]][2],
                D2X = dirs[order[1]][0], D2Y = dirs[order[1]][1], D2Z = dirs[order[1]][2],
                D3X = dirs[order[2]][0], D3Y = dirs[order[2]][1], D3Z = dirs[order[2]][2],
            };
        }

        private void Principal(int tensorType, out double[] values, out double[][] directions)
        {
            Strain.Principal(Gradient(), 3, tensorType, out values, out double[][] tangent);
            if (Strain.IsSpatial(tensorType))
            {
                directions = tangent;
                return;
            }
            // Material directions are given in the reference tangent frame: carry them into the scene.
            directions = new double[2][];
            fixed (double* t1 = T1, t2 = T2)
            {
                for (int k = 0; k < 2; k++)
                {
                    directions[k] = new[]
                    {
                        tangent[k][0] * t1[0] + tangent[k][1] * t2[0],
                        tangent[k][0] * t1[1] + tangent[k][1] * t2[1],
                        tangent[k][0] * t1[2] + tangent[k][1] * t2[2],
                    };
                }
            }
        }

        private double[,] Gradient()
        {
            var g = new double[3, 2];
            fixed (double* p = G)
            {
                for (int r = 0; r < 3; r++)
                    for (int c = 0; c < 2; c++)
                        g[r, c] = p[r * 2 + c];
            }
            return g;
        }

        internal static SurfaceDeformation* Fit(IList<Point3<double>> reference, IList<Point3<double>> current)
        {
            SurfaceDeformation* native = NativeHeap.New<SurfaceDeformation>();
            if (!Strain.FitSurface(reference, current, out double[,] g, out double[] t1, out double[] t2, out double[] n))
                return native;
            native->Valid = true;
            for (int r = 0; r < 3; r++)
            {
                native->G[r * 2] = g[r, 0];
                native->G[r * 2 + 1] = g[r, 1];
                native->T1[r] = t1[r];
                native->T2[r] = t2[r];
                native->N[r] = n[r];
            }
            return native;
        }
    }

    /// <summary>Deformation of a point group from its reference and current positions (one neighbourhood).</summary>
    public static unsafe class DeformationComputer
    {
        public static XYDeformation ComputeInXY(Point3<double>[] reference, Point3<double>[] current, DeformationComputationParams* parameters)
        {
            CheckPairs(reference, current);
            if (Strain.Extent(reference) < parameters->MinDimension)
                return new XYDeformation();
            return Strain.FitXY(reference, current);
        }

        public static SurfaceDeformation* ComputeInSurface(Point3<double>[] reference, Point3<double>[] current, DeformationComputationParams* parameters)
        {
            CheckPairs(reference, current);
            if (Strain.Extent(reference) < parameters->MinDimension)
                return NativeHeap.New<SurfaceDeformation>();
            return SurfaceDeformation.Fit(reference, current);
        }

        private static void CheckPairs(Point3<double>[] reference, Point3<double>[] current)
        {
            if (reference == null) throw new ArgumentNullException(nameof(reference));
            if (current == null) throw new ArgumentNullException(nameof(current));
            if (reference.Length != current.Length)
                throw new ArgumentException("One current position is needed for each reference position.");
        }
    }

    /// <summary>Deformations of every point of a grid, each over its neighbourhood, from the grid's current positions.</summary>
    public unsafe struct IDeformationRecomputer
    {
        private IntPtr m_engine;

        public static IDeformationRecomputer* Create(std.NativeOrderedPoints* points, FullfieldDeformationComputationParams* parameters)
        {
            IDeformationRecomputer* native = NativeHeap.New<IDeformationRecomputer>();
            native->m_engine = NativeHeap.Hold(new Neighbourhoods(points->Points, points->Triangles, *parameters));
            return native;
        }

        public XYDeformation[] RecomputeDeformationsInXY(Point3<double>?[] current)
        {
            Neighbourhoods engine = NativeHeap.Get<Neighbourhoods>(m_engine);
            return Enumerable.Range(0, engine.Count)
                .Select(i => engine.Gather(i, current, out var r, out var c) ? Strain.FitXY(r, c) : new XYDeformation())
                .ToArray();
        }

        public SurfaceDeformation*[] RecomputeDeformationsInSurface(Point3<double>?[] current)
        {
            Neighbourhoods engine = NativeHeap.Get<Neighbourhoods>(m_engine);
            var result = new SurfaceDeformation*[engine.Count];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = engine.Gather(i, current, out var r, out var c) ? SurfaceDeformation.Fit(r, c) : NativeHeap.New<SurfaceDeformation>();
            }
            return result;
        }

        internal void Release()
        {
            NativeHeap.Release(ref m_engine);
        }
    }

    internal sealed class Neighbourhoods
    {
        private readonly Point3<double>?[] _reference;
        private readonly int[][] _members;
        private readonly FullfieldDeformationComputationParams _parameters;

        /// <summary>
        /// A point's neighbourhood is the points it shares a triangle with, those within UsedNeighborhoodRadius,
        /// and then the nearest others until it has MinUsedNeighbors points and spans MinDimension.
        /// </summary>
        public Neighbourhoods(Point3<double>?[] reference, Vector3<int>[] triangles, FullfieldDeformationComputationParams parameters)
        {
            _reference = reference;
            _parameters = parameters;
            var sets = reference.Select(_ => new HashSet<int>()).ToArray();
            foreach (Vector3<int> t in triangles ?? new Vector3<int>[0])
            {
                int[] corners = { t.X, t.Y, t.Z };
                foreach (int a in corners)
                    foreach (int b in corners)
                        if (a != b && a >= 0 && b >= 0 && a < sets.Length && b < sets.Length)
                            sets[a].Add(b);
            }
            _members = new int[reference.Length][];
            for (int i = 0; i < reference.Length; i++)
            {
                if (reference[i] == null)
                {
                    _members[i] = new int[0];
                    continue;
                }
                Point3<double> p = reference[i].Value;
                var set = sets[i];
                set.RemoveWhere(j => reference[j] == null);
                if (parameters.UsedNeighborhoodRadius > 0)
                {
                    for (int j = 0; j < reference.Length; j++)
                    {
                        if (j != i && reference[j] != null && Strain.Distance(p, reference[j].Value) <= parameters.UsedNeighborhoodRadius)
                            set.Add(j);
                    }
                }
                double extent = set.Select(k => Strain.Distance(p, reference[k].Value)).DefaultIfEmpty(0).Max();
                if (set.Count < parameters.MinUsedNeighbors || extent < parameters.Base.MinDimension)
                {
                    var others = Enumerable.Range(0, reference.Length)
                        .Where(j => j != i && reference[j] != null && !set.Contains(j))
                        .Select(j => new { Index = j, Distance = Strain.Distance(p, reference[j].Value) })
                        .OrderBy(o => o.Distance);
                    foreach (var o in others)
                    {
                        if (set.Count >= parameters.MinUsedNeighbors && extent >= parameters.Base.MinDimension)
                            break;
                        set.Add(o.Index);
                        extent = Math.Max(extent, o.Distance);
                    }
                }
                _members[i] = set.ToArray();
            }
        }

        public int Count => _reference.Length;

        /// <summary>The point pairs of a neighbourhood; false when too few of them have both positions.</summary>
        public bool Gather(int i, Point3<double>?[] current, out List<Point3<double>> reference, out List<Point3<double>> deformed)
        {
            reference = new List<Point3<double>>();
            deformed = new List<Point3<double>>();
            if (_reference[i] == null || i >= current.Length || (current[i] == null && !_parameters.AllowUncomputedPositions))
                return false;
            foreach (int j in _members[i])
            {
                if (j < current.Length && current[j] != null)
                {
                    reference.Add(_reference[j].Value);
                    deformed.Add(current[j].Value);
                }
            }
            if (reference.Count < Math.Max(2u, _parameters.MinValidNeighbors))
                return false;
            if (current[i] != null)
            {
                reference.Add(_reference[i].Value);
                deformed.Add(current[i].Value);
            }
            return true;
        }
    }

    internal static class Strain
    {
        /// <summary>Types measured along the current directions: left Cauchy-Green, Finger, Euler-Almansi, true, Almansi.</summary>
        public static bool IsSpatial(int tensorType)
        {
            return tensorType == 1 || tensorType == 2 || tensorType == 4 || tensorType == 6 || tensorType == 7;
        }

        /// <summary>The principal value of a tensor type for a principal stretch l.</summary>
        public static double Measure(int tensorType, double l)
        {
            switch (tensorType)
            {
                case 0: // right Cauchy-Green C
                case 1: // left Cauchy-Green B
                case 2: // Finger B
                    return l * l;
                case 4: // Euler-Almansi e = (I - B^-1) / 2
                case 7: // Almansi
                    return 0.5 * (1 - 1 / (l * l));
                case 5: // Biot U - I
                    return l - 1;
                case 6: // true (logarithmic) ln V
                    return Math.Log(l);
                default: // Green-Lagrange E = (C - I) / 2, also for the polynomial tensor
                    return 0.5 * (l * l - 1);
            }
        }

        /// <summary>Principal values (descending) and unit directions of the tensor of gradient g (rows x 2).</summary>
        public static void Principal(double[,] g, int rows, int tensorType, out double[] values, out double[][] directions)
        {
            var c = new double[2, 2];
            for (int i = 0; i < 2; i++)
                for (int j = 0; j < 2; j++)
                    for (int r = 0; r < rows; r++)
                        c[i, j] += g[r, i] * g[r, j];
            Dense.SymmetricEigen(c, out double[] l2, out double[,] n);
            values = new double[2];
            directions = new double[2][];
            for (int k = 0; k < 2; k++)
            {
                double l = Math.Sqrt(Math.Max(l2[k], 0));
                values[k] = Measure(tensorType, l);
                if (IsSpatial(tensorType))
                {
                    var d = new double[rows];
                    for (int r = 0; r < rows; r++)
                        d[r] = g[r, 0] * n[0, k] + g[r, 1] * n[1, k];
                    directions[k] = Normalise(d);
                }
                else
                {
                    directions[k] = new[] { n[0, k], n[1, k] };
                }
            }
        }

        public static double Stretch2(double[,] g, int k)
        {
            var c = new double[2, 2];
            for (int i = 0; i < 2; i++)
                for (int j = 0; j < 2; j++)
                    for (int r = 0; r < g.GetLength(0); r++)
                        c[i, j] += g[r, i] * g[r, j];
            Dense.SymmetricEigen(c, out double[] l2, out _);
            return l2[k];
        }

        public static double[,] Assemble(double[] values, double[][] directions, int size)
        {
            var e = new double[size, size];
            for (int k = 0; k < values.Length; k++)
                for (int i = 0; i < size; i++)
                    for (int j = 0; j < size; j++)
                        e[i, j] += values[k] * directions[k][i] * directions[k][j];
            return e;
        }

        public static XYDeformation FitXY(IList<Point3<double>> reference, IList<Point3<double>> current)
        {
            int n = reference.Count;
            if (n < 3)
                return new XYDeformation();
            double rx = reference.Average(p => p.X), ry = reference.Average(p => p.Y);
            double cx = current.Average(p => p.X), cy = current.Average(p => p.Y);
            var a = new double[2, 2];
            var b = new double[2, 2];
            for (int k = 0; k < n; k++)
            {
                double[] dr = { reference[k].X - rx, reference[k].Y - ry };
                double[] dc = { current[k].X - cx, current[k].Y - cy };
                for (int i = 0; i < 2; i++)
                {
                    for (int j = 0; j < 2; j++)
                    {
                        a[i, j] += dr[i] * dr[j];
                        b[i, j] += dc[i] * dr[j];
                    }
                }
            }
            double[,] ai = Invertible(a) ? Dense.Inverse(a) : null;
            if (ai == null)
                return new XYDeformation();
            return new XYDeformation
            {
                Valid = true,
                F00 = b[0, 0] * ai[0, 0] + b[0, 1] * ai[1, 0],
                F01 = b[0, 0] * ai[0, 1] + b[0, 1] * ai[1, 1],
                F10 = b[1, 0] * ai[0, 0] + b[1, 1] * ai[1, 0],
                F11 = b[1, 0] * ai[0, 1] + b[1, 1] * ai[1, 1],
                ReferenceX = rx, ReferenceY = ry, CurrentX = cx, CurrentY = cy,
            };
        }

        public static bool FitSurface(IList<Point3<double>> reference, IList<Point3<double>> current,
            out double[,] g, out double[] t1, out double[] t2, out double[] normal)
        {
            g = null;
            t1 = t2 = normal = null;
            int n = reference.Count;
            if (n < 3)
                return false;
            double[] rm = { reference.Average(p => p.X), reference.Average(p => p.Y), reference.Average(p => p.Z) };
            double[] cm = { current.Average(p => p.X), current.Average(p => p.Y), current.Average(p => p.Z) };
            var cov = new double[3, 3];
            var dr = new double[n][];
            for (int k = 0; k < n; k++)
            {
                dr[k] = new[] { reference[k].X - rm[0], reference[k].Y - rm[1], reference[k].Z - rm[2] };
                for (int i = 0; i < 3; i++)
                    for (int j = 0; j < 3; j++)
                        cov[i, j] += dr[k][i] * dr[k][j];
            }
            Dense.SymmetricEigen(cov, out _, out double[,] axes);
            normal = new[] { axes[0, 2], axes[1, 2], axes[2, 2] };
            // The first tangent follows the scene X axis where it can, so the frame does not spin between points.
            double[] along = Math.Abs(normal[0]) < 0.9 ? new double[] { 1, 0, 0 } : new double[] { 0, 1, 0 };
            double dot = along[0] * normal[0] + along[1] * normal[1] + along[2] * normal[2];
            t1 = Normalise(new[] { along[0] - dot * normal[0], along[1] - dot * normal[1], along[2] - dot * normal[2] });
            t2 = Cross(normal, t1);
            var a = new double[2, 2];
            var b = new double[3, 2];
            for (int k = 0; k < n; k++)
            {
                double[] local = { Dot(dr[k], t1), Dot(dr[k], t2) };
                double[] dc = { current[k].X - cm[0], current[k].Y - cm[1], current[k].Z - cm[2] };
                for (int i = 0; i < 2; i++)
                    for (int j = 0; j < 2; j++)
                        a[i, j] += local[i] * local[j];
                for (int r = 0; r < 3; r++)
                    for (int j = 0; j < 2; j++)
                        b[r, j] += dc[r] * local[j];
            }
            double[,] ai = Invertible(a) ? Dense.Inverse(a) : null;
            if (ai == null)
                return false;
            g = new double[3, 2];
            for (int r = 0; r < 3; r++)
                for (int j = 0; j < 2; j++)
                    g[r, j] = b[r, 0] * ai[0, j] + b[r, 1] * ai[1, j];
            return true;
        }

        /// <summary>Not singular, and not nearly so (points along a line).</summary>
        private static bool Invertible(double[,] a)
        {
            double det = a[0, 0] * a[1, 1] - a[0, 1] * a[1, 0];
            double scale = a[0, 0] + a[1, 1];
            return scale > 0 && det > 1e-9 * scale * scale;
        }

        public static double Extent(IList<Point3<double>> points)
        {
            double extent = 0;
            for (int i = 0; i < points.Count; i++)
                for (int j = i + 1; j < points.Count; j++)
                    extent = Math.Max(extent, Distance(points[i], points[j]));
            return extent;
        }

        public static double Distance(Point3<double> a, Point3<double> b)
        {
            return Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y) + (a.Z - b.Z) * (a.Z - b.Z));
        }

        public static double[] Normalise(double[] v)
        {
            double length = Math.Sqrt(v.Sum(x => x * x));
            return length > 0 ? v.Select(x => x / length).ToArray() : v;
        }

        public static double[] Cross(double[] a, double[] b)
        {
            return new[] { a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0] };
        }

        private static double Dot(double[] a, double[] b)
        {
            return a[0] * b[0] + a[1] * b[1] + a[2] * b[2];
        }
    }
}
