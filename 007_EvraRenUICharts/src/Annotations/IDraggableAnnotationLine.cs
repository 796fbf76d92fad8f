/*
 * Contracts for chart annotations. Each one exposes its underlying OxyPlot annotation, and
 * draggable lines add position, text, drag and visibility switches, and a change event.
 */
using OxyPlot.Annotations;
using System;

namespace EvraRen.UI.Charts.Annotations
{
    public interface IChartAnnotation
    {
        Annotation Annotation { get; }
    }

    public interface IDraggableAnnotationLine : IChartAnnotation
    {
        double Position { get; set; }
        bool ShowText { get; set; }
        bool IsDraggingEnabled { get; set; }
        bool Visible { get; set; }

        event EventHandler PositionChanged;
    }
}
