// Stand-in for OpenGLCanvas2DProps.Components.CompositeMarker (the renderer's probe marker, not served): a main
// marker with two optional width markers on either side of it, joined by a width line.
using System;
using System.Drawing;
using OpenGLCanvas2DLib;

namespace OpenGLCanvas2DProps.Components
{
    public class CompositeMarker
    {
        private PointF _widthDirection = new PointF(1, 0);

        public CompositeMarker()
        {
            WidthLine = new SimpleLine(FirstWidthMarker, SecondWidthMarker) { HideEndpoints = true, LineColor = Color.Orange };
            FirstWidthMarker.MarkerColor = SecondWidthMarker.MarkerColor = Color.Orange;
            FirstWidthMarker.Size = SecondWidthMarker.Size = MarkerLine.DefaultWidthMarkerSize;
        }

        public CompositeMarker(string name, PointF position, Color color)
            : this()
        {
            Name = name;
            Position = position;
            Color = color;
        }

        public NamedMarker MainMarker { get; } = new NamedMarker();

        public NamedMarker FirstWidthMarker { get; } = new NamedMarker();

        public NamedMarker SecondWidthMarker { get; } = new NamedMarker();

        /// <summary>The line between the width markers.</summary>
        public SimpleLine WidthLine { get; }

        public PointF Position
        {
            get => MainMarker.Position;
            set => MainMarker.Position = value;
        }

        public string Name
        {
            get => MainMarker.Name;
            set => MainMarker.Name = value;
        }

        public string Info
        {
            get => MainMarker.Info;
            set => MainMarker.Info = value;
        }

        public Color Color
        {
            get => MainMarker.MarkerColor;
            set => MainMarker.MarkerColor = value;
        }

        public bool IsEnabled
        {
            get => MainMarker.IsEnabled;
            set => MainMarker.IsEnabled = value;
        }

        public SizeF TemplateSize
        {
            get => MainMarker.TemplateSize;
            set => MainMarker.TemplateSize = value;
        }

        public Color TemplateColor
        {
            get => MainMarker.TemplateColor;
            set => MainMarker.TemplateColor = value;
        }

        /// <summary>Whether the width markers are shown and can be dragged.</summary>
        public bool IsWidthTrackingEnabled { get; set; }

        /// <summary>Distance of the first width marker from the main marker, in image units.</summary>
        public float FirstWidthMarkerDistance { get; set; }

        /// <summary>Distance of the second width marker from the main marker, in image units.</summary>
        public float SecondWidthMarkerDistance { get; set; }

        /// <summary>A vector drawn from the marker (image units, times the canvas's vector multiplier); zero draws none.</summary>
        public PointF Vector { get; set; }

        /// <summary>The vector is drawn pointing the other way.</summary>
        public bool VectorReversed { get; set; }

        /// <summary>The direction from the first to the second width marker (a unit vector).</summary>
        internal PointF WidthDirection
        {
            get => _widthDirection;
            set
            {
                float length = (float)Math.Sqrt(value.X * value.X + value.Y * value.Y);
                if (length > 0)
                {
                    _widthDirection = new PointF(value.X / length, value.Y / length);
                }
            }
        }

        /// <summary>Puts the width markers at their distances from the main marker, along the width direction.</summary>
        public void RepositionWidthMarkers()
        {
            PointF p = Position;
            FirstWidthMarker.Position = new PointF(p.X - _widthDirection.X * FirstWidthMarkerDistance, p.Y - _widthDirection.Y * FirstWidthMarkerDistance);
            SecondWidthMarker.Position = new PointF(p.X + _widthDirection.X * SecondWidthMarkerDistance, p.Y + _widthDirection.Y * SecondWidthMarkerDistance);
        }

        /// <summary>Puts the width markers at the given points; their distances and direction follow from them.</summary>
        public void ForceWidthPoints(PointF first, PointF second)
        {
            FirstWidthMarker.Position = first;
            SecondWidthMarker.Position = second;
            FirstWidthMarkerDistance = Draw2D.Distance(first, Position);
            SecondWidthMarkerDistance = Draw2D.Distance(second, Position);
            WidthDirection = Draw2D.Subtract(second, first);
        }

        /// <summary>Moves a width marker to <paramref name="location"/>, keeping it on the width direction.</summary>
        internal void DragWidthMarker(bool first, PointF location)
        {
            PointF d = Draw2D.Subtract(location, Position);
            float along = d.X * _widthDirection.X + d.Y * _widthDirection.Y;
            if (first)
            {
                FirstWidthMarkerDistance = Math.Max(0, -along);
            }
            else
            {
                SecondWidthMarkerDistance = Math.Max(0, along);
            }

            RepositionWidthMarkers();
        }

        internal void Move(PointF delta)
        {
            Position = Draw2D.Add(Position, delta);
            FirstWidthMarker.Position = Draw2D.Add(FirstWidthMarker.Position, delta);
            SecondWidthMarker.Position = Draw2D.Add(SecondWidthMarker.Position, delta);
        }

        internal void Draw(Canvas2DContext context, int opacity)
        {
            if (IsWidthTrackingEnabled && IsEnabled)
            {
                WidthLine.Draw(context, opacity);
                FirstWidthMarker.Draw(context, opacity, false);
                SecondWidthMarker.Draw(context, opacity, false);
            }

            MainMarker.Draw(context, opacity);
            if (IsEnabled)
            {
                PointF vector = VectorReversed ? new PointF(-Vector.X, -Vector.Y) : Vector;
                Draw2D.Vector(context, Position, vector, Draw2D.WithAlpha(Color.Red, opacity));
            }
        }
    }
}
