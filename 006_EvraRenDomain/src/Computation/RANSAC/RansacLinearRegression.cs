/*
 * Fits a line to image points by RANSAC with at least two points per subset. A point is an inlier
 * when its vertical distance to the line, measured at its X, is within the bound.
 */
using System;
using System.Drawing;
using EvraRen.Domain.Computation.Regression;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Utilities.Contracts;

namespace EvraRen.Domain.Computation.RANSAC
{
	public class RansacLinearRegression : RansacComputer<PointF, DoubleLineEquation>
	{
		private readonly double _maxError;

		public RansacLinearRegression(double maxError)
		{
			// The bound must be strictly positive, unlike the averager's bound, which may be zero.
			LegacyContract.Requires<ArgumentException>(maxError > 0.0);
			_maxError = maxError;
		}

		protected override int MinimumSubsetSize
		{
			get { return 2; }
		}

		protected override DoubleLineEquation Fit(PointF[] data)
		{
			return LineFitting.FitLine(data);
		}

		protected override bool Validate(PointF point, DoubleLineEquation model)
		{
			return Math.Abs(model.GetY(point.X) - point.Y) <= _maxError;
		}
	}
}
