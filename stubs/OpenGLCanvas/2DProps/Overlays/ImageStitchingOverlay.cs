// Stand-in for OpenGLCanvas2DProps.Overlays.ImageStitchingOverlay (the renderer's merged-image layer, not served):
// the images of several cameras placed side by side on one plane. Each image comes with a grid: the point [row,
// column] lies at centre + (column - centre index X) * x step + (row - centre index Y) * y step on the plane and
// shows the image at the given texture coordinate (0..1; null where the image does not reach).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using OpenGLCanvas2DLib;
using OpenGLCanvas2DLib.ImageSettings;
using OpenGLCanvasBase;

namespace OpenGLCanvas2DProps.Overlays
{
    public class ImageStitchingOverlay : DisplayedImageOverlayBase
    {
        private readonly List<Tile> _tiles = new List<Tile>();

        public ImageStitchingOverlay(OpenGLCanvas2D canvas, bool creatingSuspended = false)
            : base(canvas, creatingSuspended)
        {
        }

        /// <summary>True while the overlay is shown and holds at least one image.</summary>
        public bool Active => Visible && _tiles.Any(t => t.Texture?.Value?.Image != null);

        /// <summary>The top left corner of the plane that the grids of the images cover.</summary>
        public PointF TopLeft => Covered().Location;

        public SizeF OverlaySize => Covered().Size;

        internal override RectangleF? SceneBounds
        {
            get
            {
                RectangleF covered = Covered();
                return covered.IsEmpty ? (RectangleF?)null : covered;
            }
        }

        /// <summary>Starts over with <paramref name="count"/> images, none set.</summary>
        public void Reinit(int count)
        {
            foreach (Tile tile in _tiles)
            {
                tile.Texture?.Dispose();
            }

            _tiles.Clear();
            _tiles.AddRange(Enumerable.Range(0, count).Select(i => new Tile()));
            OnPropertyChanged();
        }

        public CountedRef<ManagedTexture> GetImageTexture(int index)
        {
            return index < _tiles.Count ? _tiles[index].Texture : null;
        }

        public void SetImageTexture(int index, CountedRef<ManagedTexture> texture)
        {
            CountedRef<ManagedTexture>.Assign(ref TileAt(index).Texture, texture);
            OnPropertyChanged();
        }

        public void SetImageGridData(int index, PointF?[,] imagePoints, Point centerIndex, PointF centerPosition, PointF xStep, PointF yStep)
        {
            Tile tile = TileAt(index);
            tile.ImagePoints = imagePoints;
            tile.CenterIndex = centerIndex;
            tile.Center = centerPosition;
            tile.XStep = xStep;
            tile.YStep = yStep;
            OnPropertyChanged();
        }

        /// <summary>As above, with the y step the x step turned a quarter (y = (-x.Y, x.X)).</summary>
        public void SetImageGridData(int index, PointF?[,] imagePoints, Point centerIndex, PointF centerPosition, PointF xStep)
        {
            SetImageGridData(index, imagePoints, centerIndex, centerPosition, xStep, new PointF(-xStep.Y, xStep.X));
        }

        public override void Dispose()
        {
            Reinit(0);
            base.Dispose();
        }

        internal override void Draw(Canvas2DContext context)
        {
            using (var attributes = Draw2D.Opacity(Opacity))
            {
                foreach (Tile tile in _tiles)
                {
                    ManagedTexture texture = tile.Texture?.Value;
                    Bitmap picture = Displayed(texture);
                    if (picture == null || tile.ImagePoints == null)
                    {
                        continue;
                    }

                    lock (texture.Image)
                    {
                        DrawTile(context, tile, picture, attributes);
                    }
                }
            }
        }

        private static void DrawTile(Canvas2DContext context, Tile tile, Bitmap picture, System.Drawing.Imaging.ImageAttributes attributes)
        {
            // A grid whose plane points follow the texture coordinates linearly is drawn in one piece.
            PointF[] corners = tile.AffineImageCorners();
            if (corners != null)
            {
                context.Graphics.DrawImage(picture, corners.Select(context.ToScreen).ToArray(), new RectangleF(0, 0, picture.Width, picture.Height), GraphicsUnit.Pixel, attributes);
                return;
            }

            PointF?[,] points = tile.ImagePoints;
            int rows = points.GetLength(0), columns = points.GetLength(1);
            for (int row = 0; row + 1 < rows; row++)
            {
                for (int column = 0; column + 1 < columns; column++)
                {
                    PointF? t00 = points[row, column], t01 = points[row, column + 1], t10 = points[row + 1, column];
                    if (!t00.HasValue || !t01.HasValue || !t10.HasValue || !points[row + 1, column + 1].HasValue)
                    {
                        continue;
                    }

                    // The cell is drawn as the parallelogram of three of its corners, taking the part of the image
                    // between their texture coordinates.
                    PointF source0 = Pixel(picture, t00.Value), sourceX = Pixel(picture, t01.Value), sourceY = Pixel(picture, t10.Value);
                    float x0 = Math.Min(source0.X, sourceX.X), x1 = Math.Max(source0.X, sourceX.X);
                    float y0 = Math.Min(source0.Y, sourceY.Y), y1 = Math.Max(source0.Y, sourceY.Y);
                    if (x1 - x0 <= 0 || y1 - y0 <= 0)
                    {
                        continue;
                    }

                    PointF[] destination =
                    {
                        context.ToScreen(tile.PlanePoint(row, column)),
                        context.ToScreen(tile.PlanePoint(row, column + 1)),
                        context.ToScreen(tile.PlanePoint(row + 1, column))
                    };
                    context.Graphics.DrawImage(picture, destination, new RectangleF(x0, y0, x1 - x0, y1 - y0), GraphicsUnit.Pixel, attributes);
                }
            }
        }

        private static PointF Pixel(Bitmap picture, PointF textureCoordinate) =>
            new PointF(textureCoordinate.X * picture.Width, textureCoordinate.Y * picture.Height);

        private Tile TileAt(int index)
        {
            while (_tiles.Count <= index)
            {
                _tiles.Add(new Tile());
            }

            return _tiles[index];
        }

        private RectangleF Covered()
        {
            IEnumerable<PointF> corners = _tiles.Where(t => t.ImagePoints != null && t.Texture?.Value != null).SelectMany(t => t.Corners());
            return Draw2D.Bounds(corners);
        }

        private sealed class Tile
        {
            public CountedRef<ManagedTexture> Texture;
            public PointF?[,] ImagePoints;
            public Point CenterIndex;
            public PointF Center;
            public PointF XStep;
            public PointF YStep;

            public PointF PlanePoint(int row, int column)
            {
                float dx = column - CenterIndex.X, dy = row - CenterIndex.Y;
                return new PointF(Center.X + dx * XStep.X + dy * YStep.X, Center.Y + dx * XStep.Y + dy * YStep.Y);
            }

            /// <summary>
            /// When the plane points are an affine map of the texture coordinates (least squares, off by at most a
            /// hundredth of a step), the plane points of texture (0, 0), (1, 0) and (0, 1); null otherwise.
            /// </summary>
            public PointF[] AffineImageCorners()
            {
                var samples = new List<(PointF Texture, PointF Plane)>();
                for (int row = 0; row < ImagePoints.GetLength(0); row++)
                {
                    for (int column = 0; column < ImagePoints.GetLength(1); column++)
                    {
                        if (ImagePoints[row, column].HasValue)
                        {
                            samples.Add((ImagePoints[row, column].Value, PlanePoint(row, column)));
                        }
                    }
                }

                double[] fx = Fit(samples, s => s.Plane.X), fy = Fit(samples, s => s.Plane.Y);
                if (fx == null || fy == null)
                {
                    return null;
                }

                double tolerance = 0.01 * Math.Max(Math.Sqrt(XStep.X * XStep.X + XStep.Y * XStep.Y), 1e-9);
                if (samples.Any(s => Math.Abs(fx[0] * s.Texture.X + fx[1] * s.Texture.Y + fx[2] - s.Plane.X) > tolerance
                    || Math.Abs(fy[0] * s.Texture.X + fy[1] * s.Texture.Y + fy[2] - s.Plane.Y) > tolerance))
                {
                    return null;
                }

                PointF At(float u, float v) => new PointF((float)(fx[0] * u + fx[1] * v + fx[2]), (float)(fy[0] * u + fy[1] * v + fy[2]));
                return new[] { At(0, 0), At(1, 0), At(0, 1) };
            }

            /// <summary>Least-squares a, b, c of value = a u + b v + c over the samples; null when they do not fix it.</summary>
            private static double[] Fit(List<(PointF Texture, PointF Plane)> samples, Func<(PointF Texture, PointF Plane), float> value)
            {
                var m = new double[3, 4];
                foreach (var s in samples)
                {
                    double[] row = { s.Texture.X, s.Texture.Y, 1 };
                    for (int i = 0; i < 3; i++)
                    {
                        for (int j = 0; j < 3; j++)
                        {
                            m[i, j] += row[i] * row[j];
                        }

                        m[i, 3] += row[i] * value(s);
                    }
                }

                for (int c = 0; c < 3; c++)
                {
                    int pivot = Enumerable.Range(c, 3 - c).OrderByDescending(r => Math.Abs(m[r, c])).First();
                    if (Math.Abs(m[pivot, c]) < 1e-12)
                    {
                        return null;
                    }

                    for (int j = 0; j < 4; j++)
                    {
                        (m[c, j], m[pivot, j]) = (m[pivot, j], m[c, j]);
                    }

                    for (int r = 0; r < 3; r++)
                    {
                        if (r != c)
                        {
                            double f = m[r, c] / m[c, c];
                            for (int j = c; j < 4; j++)
                            {
                                m[r, j] -= f * m[c, j];
                            }
                        }
                    }
                }

                return new[] { m[0, 3] / m[0, 0], m[1, 3] / m[1, 1], m[2, 3] / m[2, 2] };
            }

            public IEnumerable<PointF> Corners()
            {
                int rows = ImagePoints.GetLength(0), columns = ImagePoints.GetLength(1);
                for (int row = 0; row < rows; row++)
                {
                    for (int column = 0; column < columns; column++)
                    {
                        if (ImagePoints[row, column].HasValue)
                        {
                            yield return PlanePoint(row, column);
                        }
                    }
                }
            }
        }
    }
}
