/*
 * Resamples (x, y) points at evenly spaced x values from start to end inclusive. Each sample is
 * interpolated from a small window of neighbouring points. Nearest and Linear use two points,
 * Cubic uses four. Linear and Cubic fit a polynomial through the window by solving a power-basis
 * linear system.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MaNet;
using EvraRen.Utilities.Contracts;
using Point2d = Sobriety.Geometry.Point2<double>;

namespace EvraRen.Domain.Computation
{
	public static class UnificationResampler
	{
		public enum Interpolation { Nearest, Linear, Cubic }

		public static double[] Resample(Point2d[] dataset, Interpolation interpolation, double sampling, double start, double end)
		{
			if (dataset == null)
			{
				throw new ArgumentNullException(nameof(dataset));
			}

			LegacyContract.Requires<ArgumentException>(dataset.Length > 3);
			LegacyContract.Requires<ArgumentException>(sampling > 0);
			LegacyContract.Requires<ArgumentException>(start <= end);

			var returnValue = new List<double>();
			Point2d[] interpolatedPoints = new Point2d[interpolation == Interpolation.Cubic ? 4 : 2];
			int points_idx = 0;
			double current_y = start;

			while (current_y <= end)
			{
				// Only moves forward, ending at the last point with X <= current_y, so the dataset
				// must be sorted by ascending X.
				while (points_idx < (dataset.Length - 1) && dataset[points_idx + 1].X <= current_y)
				{
					points_idx++;
				}

				// Centres the window on points_idx; for Cubic with points_idx 5, first_index is 4,
				// taking points 4 to 7. The window is then clamped to stay inside the dataset.
				int first_index = points_idx - interpolatedPoints.Length / 2 + 1;
				if (first_index < 0)
				{
					first_index = 0;
				}

				if (first_index > dataset.Length - interpolatedPoints.Length)
				{
					first_index = dataset.Length - interpolatedPoints.Length;
				}

				for (int i = 0; i < interpolatedPoints.Length; i++)
				{
					interpolatedPoints[i] = dataset[first_index + i];
				}

				returnValue.Add(Interpolate(interpolatedPoints, current_y, interpolation));
				// For example, start 0, end 1 and sampling 0.25 give five values.
				current_y += sampling;
			}

			return returnValue.ToArray();
		}

		private static double Interpolate(Point2d[] points, double x, Interpolation interpolation)
		{
			switch (interpolation)
			{
				case Interpolation.Nearest:
					// Takes the nearer of the two window points; on a tie the second point wins.
					return Math.Abs(x - points[0].X) < Math.Abs(points[1].X - x) ? points[0].Y : points[1].Y;

				case Interpolation.Linear:
				case Interpolation.Cubic:
					return InterpolatePoly(points, x);

				default: throw new ArgumentException(nameof(interpolation));
			}
		}

		private static double InterpolatePoly(Point2d[] points, double x)
		{
			int n = points.Length;

			double offset = points[0].X;
			// Shifts and scales X so the first window point maps to 0 and the second to 1, keeping
			// the matrix powers near unit size.
			double mul = 1 / (points[1].X - offset);
			Func<double, double> Fx = (xval) => ((xval - offset) * mul);

			Matrix A = new Matrix(n, n);
			Matrix b = new Matrix(n, 1);

			for (int i = 0; i < n; i++)
			{
				for (int j = 0; j < n; j++)
				{
					A.Array[i][j] = Math.Pow(Fx(points[i].X), j);
				}
				b.Array[i][0] = points[i].Y;
			}

			// Coefficients come back lowest power first, matching the column order of A.
			Matrix coefs = A.Solve(b);

			double res = 0;
			for (int i = 0; i < n; i++)
			{
				res += coefs.Array[i][0] * Math.Pow(Fx(x), i);
			}

			return res;
		}
	}
}
