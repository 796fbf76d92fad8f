// Stand-in for OpenGLCanvas2DProps.Overlays.LatticeOverlay (the renderer's metrology lattice, not served): a grid of
// points joined along rows and columns, with its axes and limiting lines marked and the columns and rows labelled in
// millimetres.
using System.Drawing;
using System.Globalization;
using System.Linq;
using OpenGLCanvas2DLib;

namespace OpenGLCanvas2DProps.Overlays
{
    public class LatticeOverlay : GLOverlayBase
    {
        private PointF?[,] _points = new PointF?[0, 0];
        private int _xAxisRow = -1;
        private int _yAxisColumn = -1;
        private int[] _limitingColumns = new int[0];
        private int[] _limitingRows = new int[0];
        private float[] _columnValues = new float[0];
        private float[] _rowValues = new float[0];
        private bool _labelsHidden;

        public LatticeOverlay(OpenGLCanvas2D canvas, bool creatingSuspended = false)
            : base(canvas, creatingSuspended)
        {
        }

        private static readonly Color LineColor = Color.FromArgb(160, Color.DodgerBlue);
        private static readonly Color AxisColor = Color.Yellow;
        private static readonly Color LimitingLineColor = Color.OrangeRed;

        /// <summary>
        /// Sets the lattice: points [row, column] (null where none), the row of the X axis and the column of the Y
        /// axis, the limiting columns (left, right) and rows (bottom, top), and the millimetre values of the columns and
        /// rows.
        /// </summary>
        public void SetData(PointF?[,] points, int xAxisRowIndex, int yAxisColumnIndex, int[] leftLimitingIndices, int[] bottomLimitingIndices,
            int[] rightLimitingIndices, int[] topLimitingIndices, float[] columnValues, float[] rowValues, bool hideLabels)
        {
            _points = points ?? new PointF?[0, 0];
            _xAxisRow = xAxisRowIndex;
            _yAxisColumn = yAxisColumnIndex;
            _limitingColumns = (leftLimitingIndices ?? new int[0]).Concat(rightLimitingIndices ?? new int[0]).ToArray();
            _limitingRows = (bottomLimitingIndices ?? new int[0]).Concat(topLimitingIndices ?? new int[0]).ToArray();
            _columnValues = columnValues ?? new float[0];
            _rowValues = rowValues ?? new float[0];
            _labelsHidden = hideLabels;
            Changed();
        }

        internal override void Draw(Canvas2DContext context)
        {
            int rows = _points.GetLength(0), columns = _points.GetLength(1);
            for (int row = 0; row < rows; row++)
            {
                Color color = Fade(row == _xAxisRow ? AxisColor : _limitingRows.Contains(row) ? LimitingLineColor : LineColor);
                for (int column = 0; column + 1 < columns; column++)
                {
                    Join(context, _points[row, column], _points[row, column + 1], color);
                }
            }

            for (int column = 0; column < columns; column++)
            {
                Color color = Fade(column == _yAxisColumn ? AxisColor : _limitingColumns.Contains(column) ? LimitingLineColor : LineColor);
                for (int row = 0; row + 1 < rows; row++)
                {
                    Join(context, _points[row, column], _points[row + 1, column], color);
                }
            }

            if (_labelsHidden || _xAxisRow < 0 || _yAxisColumn < 0 || _xAxisRow >= rows || _yAxisColumn >= columns)
            {
                return;
            }

            for (int column = 0; column < columns && column < _columnValues.Length; column++)
            {
                Label(context, _points[_xAxisRow, column], _columnValues[column]);
            }

            for (int row = 0; row < rows && row < _rowValues.Length; row++)
            {
                if (row != _xAxisRow)
                {
                    Label(context, _points[row, _yAxisColumn], _rowValues[row]);
                }
            }
        }

        private static void Join(Canvas2DContext context, PointF? a, PointF? b, Color color)
        {
            if (a.HasValue && b.HasValue)
            {
                Draw2D.Line(context, a.Value, b.Value, color, 1f);
            }
        }

        private void Label(Canvas2DContext context, PointF? at, float value)
        {
            if (at.HasValue)
            {
                Draw2D.Label(context, at.Value, value.ToString("0.##", CultureInfo.CurrentCulture), Fade(AxisColor));
            }
        }
    }
}
