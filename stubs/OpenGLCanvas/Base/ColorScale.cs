// Stand-in for the renderer's colour-scale types (OpenGLCanvasBase.ScaleRangeType, ScaleChangedEventArgs; not
// served): which range a colour scale shows, and the range a user picks on a scale.
using System;

namespace OpenGLCanvasBase
{
    public enum ScaleRangeType
    {
        Global,
        Local,
        Custom
    }

    public class ScaleChangedEventArgs : EventArgs
    {
        public ScaleChangedEventArgs(ScaleRangeType rangeType, float minValue, float maxValue)
        {
            RangeType = rangeType;
            MinValue = minValue;
            MaxValue = maxValue;
        }

        public ScaleRangeType RangeType { get; }

        public float MinValue { get; }

        public float MaxValue { get; }
    }
}
