// Stand-in for MaNet.Matrix (the maker's matrix library, not served): a dense matrix of doubles, rows
// first, that solves linear systems (exactly when square, in the least-squares sense when taller than
// wide), handing the decomposition on to MathNet.Numerics.
using System;
using MathNet.Numerics.LinearAlgebra;

namespace MaNet
{
    public class Matrix
    {
        /// <summary>A rows × columns matrix of zeros.</summary>
        public Matrix(int rows, int columns)
        {
            if (rows <= 0 || columns <= 0) throw new ArgumentOutOfRangeException(rows <= 0 ? nameof(rows) : nameof(columns));
            Array = new double[rows][];
            for (int i = 0; i < rows; i++)
            {
                Array[i] = new double[columns];
            }
        }

        /// <summary>A column vector of the given number of rows.</summary>
        public Matrix(int rows)
            : this(rows, 1)
        {
        }

        /// <summary>The elements, one array per row; writing into them changes the matrix.</summary>
        public double[][] Array { get; }

        private int RowCount => Array.Length;

        private int ColumnCount => Array[0].Length;

        public double Get(int row, int column) => Array[row][column];

        public void Set(int row, int column, double value) => Array[row][column] = value;

        /// <summary>
        /// X with this · X = right: LU decomposition for a square matrix, QR (least squares) for a matrix
        /// with more rows than columns.
        /// </summary>
        public Matrix Solve(Matrix right)
        {
            if (right == null) throw new ArgumentNullException(nameof(right));
            if (right.RowCount != RowCount) throw new ArgumentException("Matrix row dimensions must agree.", nameof(right));
            if (RowCount < ColumnCount) throw new ArgumentException("Matrix has fewer rows than columns.");

            var a = Matrix<double>.Build.DenseOfRowArrays(Array);
            var b = Matrix<double>.Build.DenseOfRowArrays(right.Array);
            Matrix<double> x;
            if (RowCount == ColumnCount)
            {
                var lu = a.LU();
                if (lu.Determinant == 0 || double.IsNaN(lu.Determinant)) throw new InvalidOperationException("Matrix is singular.");
                x = lu.Solve(b);
            }
            else
            {
                var qr = a.QR();
                if (!qr.IsFullRank) throw new InvalidOperationException("Matrix is rank deficient.");
                x = qr.Solve(b);
            }

            var result = new Matrix(x.RowCount, x.ColumnCount);
            for (int i = 0; i < x.RowCount; i++)
            {
                for (int j = 0; j < x.ColumnCount; j++)
                {
                    result.Array[i][j] = x[i, j];
                }
            }

            return result;
        }
    }
}
