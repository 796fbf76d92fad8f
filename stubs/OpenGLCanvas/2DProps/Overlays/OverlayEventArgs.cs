// Stand-in for the event arguments of the renderer's 2D overlays (OpenGLCanvas2DProps.Overlays, not served): what the
// overlays report when the user clicks or drags their components; positions are in image coordinates.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace OpenGLCanvas2DProps.Overlays
{
    /// <summary>Tells of a click on a line of a LinesOverlay.</summary>
    public class LineSelectedEventArgs : EventArgs
    {
        public LineSelectedEventArgs(MouseButtons button, int lineId, PointF location)
        {
            Button = button;
            LineId = lineId;
            Location = location;
        }

        public MouseButtons Button { get; }

        public int LineId { get; }

        public PointF Location { get; }
    }

    /// <summary>Tells of a line of a LinesOverlay dragged: its new marker positions; DraggedRelativePosition is 0 for the start marker, 1 for the end marker, and where along the line it was grabbed otherwise.</summary>
    public class LineChangedEventArgs : EventArgs
    {
        public LineChangedEventArgs(int lineId, PointF? startMarkerPosition, PointF? endMarkerPosition, PointF location, double draggedRelativePosition, PointF[] dividingMarkerPositions, PointF? firstWidthMarkerPosition, PointF? secondWidthMarkerPosition)
        {
            LineId = lineId;
            StartMarkerPosition = startMarkerPosition;
            EndMarkerPosition = endMarkerPosition;
            Location = location;
            DraggedRelativePosition = draggedRelativePosition;
            DividingMarkerPositions = dividingMarkerPositions;
            FirstWidthMarkerPosition = firstWidthMarkerPosition;
            SecondWidthMarkerPosition = secondWidthMarkerPosition;
        }

        public int LineId { get; }

        public PointF? StartMarkerPosition { get; }

        public PointF? EndMarkerPosition { get; }

        public PointF Location { get; }

        public double DraggedRelativePosition { get; }

        public PointF[] DividingMarkerPositions { get; }

        public PointF? FirstWidthMarkerPosition { get; }

        public PointF? SecondWidthMarkerPosition { get; }
    }

    /// <summary>Tells of a dividing marker of a line dragged.</summary>
    public class DividingMarkerChangedEventArgs : EventArgs
    {
        public DividingMarkerChangedEventArgs(int lineId, int markerId, PointF markerPosition)
        {
            LineId = lineId;
            MarkerId = markerId;
            MarkerPosition = markerPosition;
        }

        public int LineId { get; }

        public int MarkerId { get; }

        public PointF MarkerPosition { get; }
    }

    /// <summary>Tells of a click on a marker of a CompositeMarkersOverlay.</summary>
    public class MarkerSelectedEventArgs : EventArgs
    {
        public MarkerSelectedEventArgs(MouseButtons button, int markerId, PointF location)
        {
            Button = button;
            MarkerId = markerId;
            Location = location;
        }

        public MouseButtons Button { get; }

        public int MarkerId { get; }

        public PointF Location { get; }
    }

    /// <summary>Tells of a composite marker dragged: its new position and those of its width markers (null without width tracking).</summary>
    public class CompositeMarkerChangedEventArgs : EventArgs
    {
        public CompositeMarkerChangedEventArgs(int markerId, PointF markerPosition, PointF? firstWidthMarkerPosition, PointF? secondWidthMarkerPosition)
        {
            MarkerId = markerId;
            MarkerPosition = markerPosition;
            FirstWidthMarkerPosition = firstWidthMarkerPosition;
            SecondWidthMarkerPosition = secondWidthMarkerPosition;
        }

        public int MarkerId { get; }

        public PointF MarkerPosition { get; }

        public PointF? FirstWidthMarkerPosition { get; }

        public PointF? SecondWidthMarkerPosition { get; }
    }

    /// <summary>Tells of a click on a polygon of a MonoAreaOverlay; NodeId is -1 for its inside.</summary>
    public class PolygonSelectedEventArgs : EventArgs
    {
        public PolygonSelectedEventArgs(MouseButtons button, int polygonId, int nodeId, PointF location)
        {
            Button = button;
            PolygonId = polygonId;
            NodeId = nodeId;
            Location = location;
        }

        public MouseButtons Button { get; }

        public int PolygonId { get; }

        public int NodeId { get; }

        public PointF Location { get; }
    }

    /// <summary>Tells of a node of a polygon dragged (NodeId -1: the whole polygon, whose nodes are already moved).</summary>
    public class PolygonChangedEventArgs : EventArgs
    {
        public PolygonChangedEventArgs(int polygonId, int nodeId, PointF nodePosition)
        {
            PolygonId = polygonId;
            NodeId = nodeId;
            NodePosition = nodePosition;
        }

        public int PolygonId { get; }

        public int NodeId { get; }

        public PointF NodePosition { get; }
    }

    /// <summary>Tells of a click on, or drag over, a valued polygon of a MappedAreaOverlay.</summary>
    public class PolygonChangedOrSelectedEventArgs : EventArgs
    {
        public PolygonChangedOrSelectedEventArgs(MouseButtons button, int polygonId, PointF location)
        {
            Button = button;
            PolygonId = polygonId;
            Location = location;
        }

        public MouseButtons Button { get; }

        public int PolygonId { get; }

        public PointF Location { get; }
    }

    /// <summary>Tells of a click on a rectangle of a RectanglesOverlay.</summary>
    public class RectangleSelectedEventArgs : EventArgs
    {
        public RectangleSelectedEventArgs(MouseButtons button, int rectangleId, PointF location)
        {
            Button = button;
            RectangleId = rectangleId;
            Location = location;
        }

        public MouseButtons Button { get; }

        public int RectangleId { get; }

        public PointF Location { get; }
    }

    /// <summary>Tells of a rectangle or its dividing line dragged: the new geometry.</summary>
    public class RectangleChangedEventArgs : EventArgs
    {
        public RectangleChangedEventArgs(int rectangleId, PointF rectanglePosition, float rectangleWidth, float rectangleHeight, PointF divLineStartPosition, PointF divLineEndPosition)
        {
            RectangleId = rectangleId;
            RectanglePosition = rectanglePosition;
            RectangleWidth = rectangleWidth;
            RectangleHeight = rectangleHeight;
            DivLineStartPosition = divLineStartPosition;
            DivLineEndPosition = divLineEndPosition;
        }

        public int RectangleId { get; }

        public PointF RectanglePosition { get; }

        public float RectangleWidth { get; }

        public float RectangleHeight { get; }

        public PointF DivLineStartPosition { get; }

        public PointF DivLineEndPosition { get; }
    }

    /// <summary>Tells of an end of a rectangle dragged: its new size along the dividing line.</summary>
    public class RectangleExpandedEventArgs : EventArgs
    {
        public RectangleExpandedEventArgs(int rectangleId, float rectangleSize)
        {
            RectangleId = rectangleId;
            RectangleSize = rectangleSize;
        }

        public int RectangleId { get; }

        public float RectangleSize { get; }
    }

    /// <summary>Tells of a width marker of a rectangle dragged: the new width line.</summary>
    public class WidthLineChangedEventArgs : EventArgs
    {
        public WidthLineChangedEventArgs(int rectangleId, int widthLineId, PointF startMarkerPosition, PointF endMarkerPosition)
        {
            RectangleId = rectangleId;
            WidthLineId = widthLineId;
            StartMarkerPosition = startMarkerPosition;
            EndMarkerPosition = endMarkerPosition;
        }

        public int RectangleId { get; }

        public int WidthLineId { get; }

        public PointF StartMarkerPosition { get; }

        public PointF EndMarkerPosition { get; }
    }

    /// <summary>Tells of a click on a quad of a QuadsOverlay.</summary>
    public class QuadSelectedEventArgs : EventArgs
    {
        public QuadSelectedEventArgs(MouseButtons button, int quadId, PointF location)
        {
            Button = button;
            QuadId = quadId;
            Location = location;
        }

        public MouseButtons Button { get; }

        public int QuadId { get; }

        public PointF Location { get; }
    }

    /// <summary>Tells of a quad dragged: the new position of its first corner.</summary>
    public class QuadChangedEventArgs : EventArgs
    {
        public QuadChangedEventArgs(int quadId, PointF firstMarkerPosition)
        {
            QuadId = quadId;
            FirstMarkerPosition = firstMarkerPosition;
        }

        public int QuadId { get; }

        public PointF FirstMarkerPosition { get; }
    }

    /// <summary>Tells of a quad turned by a corner: Angle (radians) is the old minus the new direction of that corner about the centre.</summary>
    public class QuadRotatedEventArgs : EventArgs
    {
        public QuadRotatedEventArgs(int quadId, float angle)
        {
            QuadId = quadId;
            Angle = angle;
        }

        public int QuadId { get; }

        public float Angle { get; }
    }

    /// <summary>Tells of a marker of a PerspectiveOverlay dragged (0: origin, 1: X, 2: Y, 3: XY).</summary>
    public class PerspectiveChangedEventArgs : EventArgs
    {
        public PerspectiveChangedEventArgs(int markerId, PointF markerPosition)
        {
            MarkerId = markerId;
            MarkerPosition = markerPosition;
        }

        public int MarkerId { get; }

        public PointF MarkerPosition { get; }
    }

    /// <summary>Tells of a click on an anchored marker; AnchorId is -1 for its main marker.</summary>
    public class AnchoredMarkerSelectedEventArgs : EventArgs
    {
        public AnchoredMarkerSelectedEventArgs(MouseButtons button, int markerId, int anchorId, PointF location)
        {
            Button = button;
            MarkerId = markerId;
            AnchorId = anchorId;
            Location = location;
        }

        public MouseButtons Button { get; }

        public int MarkerId { get; }

        public int AnchorId { get; }

        public PointF Location { get; }
    }

    /// <summary>Tells of an anchored marker or one of its anchors (AnchorId, -1 for the main marker) dragged.</summary>
    public class AnchoredMarkerChangedEventArgs : EventArgs
    {
        public AnchoredMarkerChangedEventArgs(int markerId, int anchorId, PointF markerPosition, PointF anchorPosition)
        {
            MarkerId = markerId;
            AnchorId = anchorId;
            MarkerPosition = markerPosition;
            AnchorPosition = anchorPosition;
        }

        public int MarkerId { get; }

        public int AnchorId { get; }

        public PointF MarkerPosition { get; }

        public PointF AnchorPosition { get; }
    }
}
