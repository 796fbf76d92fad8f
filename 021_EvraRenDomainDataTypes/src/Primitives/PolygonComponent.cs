/*
 * Holds an editable polygon's vertices with one optional perspective estimate per vertex, and lets
 * further instances wrap it as decorators that share its state. Every instance resolves a common
 * source by following the decorated chain to its root, and grid index, density, tensor type,
 * hidden flag and estimates are read and written there, while each decorator keeps its own copy of
 * the vertices. Adding or removing a vertex through any instance in the chain edits the root's
 * lists, then raises private events that every decorator mirrors into its copy before raising its
 * public VerticesChanged. After deserialization, decorators re-subscribe to those events and roots
 * migrate obsolete tensor types and legacy estimates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Primitives
{
    /// <summary>
    /// IsReference = true writes a root shared by several decorators once, so after reading back
    /// every decorator points at the same root instance.
    /// </summary>
    [DataContract(IsReference = true)]
    public class PolygonComponent : IEditablePolygon
    {
        /// <summary>
        /// Null for a root; only the decorating constructor sets it, and IsDecorator tests it.
        /// </summary>
        [DataMember(Name = "DecoratedPolygonComponent", EmitDefaultValue = false)]
        private readonly PolygonComponent _decoratedPolygonComponent;
        [DataMember(Name = "Vertices")]
        private readonly List<DoublePoint> _vertices;
        [DataMember(Name = "GridDataIndex", EmitDefaultValue = false)]
        private readonly int _gridDataIndex;
        // ReSharper disable NotAccessedField.Local
        [DataMember(Name = "Estimates", EmitDefaultValue = false)]
        private List<PerspectiveTransformMatrix> _legacyEstimates;
        // ReSharper restore NotAccessedField.Local
        [DataMember(Name = "EstimatesV2", EmitDefaultValue = false)]
        private List<PerspectiveTransformMatrix?> _estimates;
        [DataMember(Name = "GridDensity", EmitDefaultValue = false)]
        private int _gridDensity;
        /// <summary>
        /// Not a data member, so it is not saved and reads false after deserialization.
        /// </summary>
        private bool _isHidden;
        [DataMember(Name = "TensorType", EmitDefaultValue = false)] 
        private EnhancedTensorType _tensorType = EnhancedTensorType.None;

        public PolygonComponent(int gridDataIndex, params DoublePoint[] initVertices)
        {
            // The check runs before any field is set, so one invalid vertex rejects the whole
            // call.
            if (initVertices.Any(item => !item.IsValid))
            {
                throw new ArgumentException("Reference primitives must be valid upon creation!", "initVertices");
            }
            _vertices = initVertices.ToList();
            // One null estimate per vertex keeps Estimates index-aligned with Vertices; three
            // vertices give three nulls.
            _estimates = initVertices.Select(item => new PerspectiveTransformMatrix?()).ToList();
            _gridDataIndex = gridDataIndex;
        }

        internal PolygonComponent(PolygonComponent componentToDecorate)
        {
            if (componentToDecorate == null) { throw new ArgumentNullException("componentToDecorate"); }
            _decoratedPolygonComponent = componentToDecorate;
            // A snapshot of the decoratee's vertices that the handlers from
            // RegisterDecorateeEvents keep in step; _estimates stays null on a decorator.
            _vertices = componentToDecorate.Vertices.ToList();
            RegisterDecorateeEvents();
        }

        public int GridDataIndex
        {
            get { return CommonSource._gridDataIndex; }
        }

        public int GridDensity
        {
            get { return CommonSource._gridDensity; }
            internal set
            {
                // A value of 0 or -3 throws, while 1 is stored on the root and so seen by every
                // decorator in the chain.
                if (value <= 0) { throw new ArgumentOutOfRangeException("value"); }
                CommonSource._gridDensity = value;
            }
        }

        public EnhancedTensorType TensorType
        {
            get { return CommonSource._tensorType; }
            internal set { CommonSource._tensorType = value; }
        }

        internal bool IsDecorator
        {
            get { return _decoratedPolygonComponent != null; }
        }

        public bool IsHidden
        {
            get { return CommonSource._isHidden; }
            internal set { CommonSource._isHidden = value; }
        }

        // For decorators, the CommonSource is the decorated item. For decorated polygons or childless
        // polygons, it's the polygon itself.
        private PolygonComponent CommonSource
        {
            // Recurses, so a decorator of a decorator resolves to the root rather than to its
            // immediate decoratee.
            get { return IsDecorator ? _decoratedPolygonComponent.CommonSource : this; }
        }

        public IReadOnlyList<DoublePoint> Vertices
        {
            get { return _vertices; }
        }

        #region Commands
        /// <summary>
        /// The root's vertex and estimate lists grow together, and VertexAdded fires first so
        /// decorators append to their copies before the root's VerticesChanged goes out.
        /// </summary>
        public void AddVertex(DoublePoint location)
        {
            CommonSource._vertices.Add(location);
            CommonSource._estimates.Add(null);
            CommonSource.VertexAdded?.Invoke(CommonSource, new VertexAddedEventArgs(location));
            CommonSource.VerticesChanged?.Invoke(CommonSource, System.EventArgs.Empty);
        }

        /// <summary>
        /// Unlike add and remove, this writes only this instance's own list and raises only its own
        /// VerticesChanged, so the root and other instances keep the old location.
        /// </summary>
        public void MoveVertex(int vertexIndex, DoublePoint newLocation)
        {
            // Note: MoveVertex is a special case because both the list index and the location are needed.
            _vertices[vertexIndex] = newLocation;
            VerticesChanged?.Invoke(this, System.EventArgs.Empty);

            // There is no event specifically for when a vertex moves, because there are no decorators that
            // care. (A polygon's origin doesn't move, and a box does all its computations on demand.)
            // If a vertex does need to be moved after a polygon is constructed, the polygon can inherit from
            // IEditablePolygon and Polygon can have a check for "IEditablePolygon".
        }

        /// <summary>
        /// An out-of-range index throws from RemoveAt before any event fires; the estimate at the
        /// same index goes too, keeping both lists aligned.
        /// </summary>
        public void RemoveVertex(int vertexIndex)
        {
            CommonSource._vertices.RemoveAt(vertexIndex);
            CommonSource._estimates.RemoveAt(vertexIndex);
            CommonSource.VertexRemoved?.Invoke(CommonSource, new VertexRemovedEventArgs(vertexIndex));
            CommonSource.VerticesChanged?.Invoke(CommonSource, System.EventArgs.Empty);
        }
        #endregion

        #region Archiving / Estimation
        public IReadOnlyList<PerspectiveTransformMatrix?> Estimates
        {
            get { return CommonSource._estimates; }
        }

        #region Assigning Estimation Values

        /// <summary>
        /// Writes the root's list, so the index must be an existing vertex index and the value is
        /// seen through every decorator.
        /// </summary>
        public void SetEstimate(int index, PerspectiveTransformMatrix? value)
        {
            CommonSource._estimates[index] = value;
        }

        #endregion
        public void AppendCorrelationEstimates(Queue<PerspectiveTransformMatrix?> queue, bool includeSeparatelyCorrelatedPoints)
        {
            // Enqueues the root's estimates in vertex order, nulls included, so the queue gains
            // exactly one entry per vertex.
            Estimates.ForEach(queue.Enqueue);
        }

        #endregion

        #region Decorator Methods
        public event System.EventHandler VerticesChanged;
        private event System.EventHandler<VertexAddedEventArgs> VertexAdded;
        private event System.EventHandler<VertexRemovedEventArgs> VertexRemoved;

        private void RegisterDecorateeEvents()
        {
            // Handlers attach to the root's events rather than the immediate decoratee's, so each
            // decorator in a chain hears every add or remove once.
            CommonSource.VertexAdded += (sender, args) =>
            {
                _vertices.Add(args.Location);
                // The null-conditional matters because decorators never assign _estimates, making
                // this a no-op for them.
                _estimates?.Add(null);
                VerticesChanged?.Invoke(this, System.EventArgs.Empty);
            };

            CommonSource.VertexRemoved += (sender, args) =>
            {
                _vertices.RemoveAt(args.Index);
                _estimates?.RemoveAt(args.Index);
                VerticesChanged?.Invoke(this, System.EventArgs.Empty);
            };
        }

        #region EventArgs
        private class VertexAddedEventArgs : System.EventArgs
        {
            public VertexAddedEventArgs(DoublePoint location)
            {
                Location = location;
            }

            public DoublePoint Location { get; }
        }

        private class VertexRemovedEventArgs : System.EventArgs
        {
            public VertexRemovedEventArgs(int index)
            {
                Index = index;
            }

            public int Index { get; }
        }
        #endregion

        #endregion

        [OnDeserialized]
        // ReSharper disable once UnusedParameter.Local
        void OnDeserialized(StreamingContext context)
        {
            if (IsDecorator)
            {
                // Event subscriptions are not serialized, so a deserialized decorator must attach
                // its handlers again.
                RegisterDecorateeEvents();
            }
            else
            {
                if (_tensorType.IsEnumObsolete())
                {
                    _tensorType = EnhancedTensorType.None;
                }
                // Older data stored non-nullable matrices; invalid ones become null in the new
                // list, and clearing the legacy field stops it being written again since it is not
                // emitted when null.
                if (_legacyEstimates != null)
                {
                    _estimates = _legacyEstimates.Select(
                        item => item.IsValid ? (PerspectiveTransformMatrix?)item : null).ToList();
                    _legacyEstimates = null;
                }
            }
        }
    }
}
