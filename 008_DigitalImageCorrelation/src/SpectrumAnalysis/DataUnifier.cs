using Sobriety.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;


namespace SpectrumAnalysis
{
    /// <summary>
    /// Contains options for DataUnifier.Unify method.
    /// </summary>
    public class DataUnifierOptions
    {
        /// <summary>
        /// Defaults need 80% valid samples in a 10-sample window, that is 8 of 10.
        /// </summary>
        public DataUnifierOptions()
        {
            m_required_points = 0.8;
            m_window_size = 10;
        }

        private double m_required_points;
        /// <summary>
        /// Minimum ratio of valid data in each data window.
        /// </summary>
        public double RequiredPoints
        {
            get { return m_required_points; }
            set 
            {
                // Zero is excluded, so at least one valid sample is always required per window.
                if (value <= 0.0 || value > 1.0)
                    throw new ArgumentException("Value must be between 0 (exclusive) and 1.");

                m_required_points = value; 
            }
        }

        private int m_window_size;
        /// <summary>
        /// Size of windows.
        /// </summary>
        public int WindowSize
        {
            get { return m_window_size; }
            set 
            {
                if (value <= 0)
                    throw new ArgumentException("Value must be greater than 0.");

                m_window_size = value; 
            }
        }

        /// <summary>
        /// Rounds up, e.g. 10 × 0.75 = 7.5 gives 8; with RequiredPoints above 0 the result is never
        /// below 1.
        /// </summary>
        public int RequiredPointsInWindow
        {
            get
            {
                double n = m_required_points;
                int m = m_window_size;
                return (int)Math.Ceiling(m * n);
            }
        }
    }

    public static class DataUnifier
    {
        /// <summary>
        /// Unifies the specified data, makes it ready for analysis.
        /// </summary>
        /// <param name="valuesX">The values at horizontal axis.</param>
        /// <param name="data">The collection of trendline data to unify.</param>
        /// <param name="options">The options.</param>
        /// <returns>Collection filled with null or points with valid values from corresponding trendlines.</returns>
        /// <exception cref="ArgumentNullException">If valuesX or data is null.</exception>
        /// <exception cref="ArgumentException">If valuesX and data don't have the same length.</exception>
        public static Point2<double>[][] Unify(double[] valuesX, double?[][] data, DataUnifierOptions options)
        {
            if (valuesX == null)
                throw new ArgumentNullException("valuesX");
            if (data == null)
                throw new ArgumentNullException("data");
            if (options == null)
                throw new ArgumentNullException("options");

            int windowSize = options.WindowSize;
            int vxLength = valuesX.Length;

            // Needs more samples than one window so that the sliding loop below has at least one
            // step.
            if (vxLength <= windowSize)
                throw new ArgumentException("valuesX length can't be smaller than or equal to options.WindowSize.");

            if (vxLength < 2)
                throw new ArgumentException("valuesX length must be at least 2.");

            
            int lvx = vxLength;
            int datal = data.Length;
            
            Point2<double>[][] resultCollection = new Point2<double>[datal][];

            // Per series: start is the first valid index of the first qualifying window and finish
            // is the last valid index seen; vxLength and -1 mean "none".
            int[] finish = new int[datal];
            int[] start = new int[datal];


            // maxStart collects the largest finish and minFinish the smallest start over all
            // non-null series.
            int maxStart = -1;
            int minFinish = lvx;

            for (int trend = 0; trend < datal; trend++)
            {
                double?[] series = data[trend];
                // A null series is left out of both bounds and, because its start and finish stay
                // 0, it yields a null result entry.
                if (series == null) continue;

                if (series.Length != valuesX.Length) throw new ArgumentException("Each data must have same length as valuesX.");


                int validInWindow = 0;
                int maxN = 0;
                int minN = 0;
                int x;

                finish[trend] = -1;
                start[trend] = vxLength;

                // Counts the valid samples in the first window; finish follows the last valid
                // index.
                for (x = 0; x < windowSize; x++)
                {
                    if (data[trend][x] != null)
                    {
                        validInWindow++;
                        finish[trend] = x;
                    }
                }

                if (validInWindow >= options.RequiredPointsInWindow)
                {
                    double?[] tmp = data[trend];

                    maxN = 0;
                    // Scans forward to the first valid sample; it always stops inside the window
                    // because at least one sample there is valid.
                    if (tmp[0] == null)
                    {
                        for (; ; )
                        {
                            maxN++;
                            if (tmp[maxN] != null) break;// found first valid
                        }
                    }
                    start[trend] = maxN;
                }

                if (x < vxLength)
                {
                    // Slides the window one step: the sample at minN leaves and the sample at x
                    // enters.
                    for (; ; )
                    {
                        if (data[trend][minN] != null)
                        {
                            validInWindow--;//pierwszy element przegrany
                        }
                        if (data[trend][x] != null)
                        {
                            validInWindow++;
                            finish[trend] = x;
                        }

                        if (validInWindow >= options.RequiredPointsInWindow)//zwycieskie
                        {
                            // start is fixed by the first window that qualifies and is not moved
                            // by later ones.
                            if (start[trend] == vxLength)
                            {
                                maxN = minN;
                                double?[] tmp = data[trend];
                                if (tmp[minN] == null)
                                {
                                    for (; ; )
                                    {
                                        maxN++;
                                        if (tmp[maxN] != null) break;// found first valid
                                    }
                                }
                                start[trend] = maxN;
                            }
                        }
                        else if (start[trend] < vxLength) break;
                        x++; minN++;
                        if (x >= vxLength)
                        {
                            break;
                        }
                    }
                }

                maxStart = Math.Max(maxStart, finish[trend]);
                minFinish = Math.Min(minFinish, start[trend]);
            }//EO trend loop

            //result contains data from trendlines that contains data that are far away from expected  (their finishes are greater that maxStart)
            //or points from trendlines are too close to expeted left side (their finishes are lower than windowSize + minFinish)


            for (int trend = 0; trend < datal; trend++)
            {
                // Series with no qualifying window produce a null entry.
                if (start[trend] == vxLength) continue;
                // These filters drop series whose span starts too late, ends too early or is
                // shorter than a window, relative to the bounds of all series.
                if (start[trend] >= windowSize + minFinish || finish[trend] < 0) continue;            // don't have enough space between minFinish and expected end(minFinish + windowSize)
                if (finish[trend] <= maxStart - windowSize) continue;
                if (finish[trend] < windowSize + minFinish) continue;                                 // don't have enough points in range (start; startw+windowSIze) - and thus in range [start; end].                     
                if (finish[trend] - start[trend] < windowSize) continue;                              //won't completely fill the window

                List<Point2<double>> list = new List<Point2<double>>();

                // Copies only the non-null samples from start to finish inclusive, paired with
                // their valuesX.
                int n = start[trend];
                if (n <= finish[trend])
                {
                    do
                    {
                        if (data[trend][n] != null)
                        {
                            Point2<double> item = new Point2<double>(valuesX[n], data[trend][n].Value);
                            list.Add(item);
                        }
                        n++;
                    } while (n <= finish[trend]);
                }
                resultCollection[trend] = list.ToArray();
            }//EO trend loop 

            return resultCollection;
        }

        /// <summary>
        /// Finds the first valid.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="startAt">The start at.</param>
        /// <returns>Index of first non null element or larger if none found. </returns>
        private static int FindFirstValid(double?[] data, int startAt)
        {
            int n = startAt;

            if (data[startAt] == null)
            {
                for( ; ; )
                {
                    n++;
                    if (data[n] != null)
                        break;// found first valid
                }
            }

            return n;
        }
    }
}
