/*
 * A fitter turns a set of X/Y points into a function that gives Y for any X.
 */
using System;
using System.Collections.Generic;


namespace EvraRen.Domain.FlcAnalysis.Regression
{
    public interface IRegressionAnalyzer
    {
        Func<double, double> Fit(ICollection<RegressionPoint> data);
    }
    public struct RegressionPoint
    {
        public double X;
        public double Y;
    }
}
