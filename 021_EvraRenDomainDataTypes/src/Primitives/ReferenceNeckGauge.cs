namespace EvraRen.Domain.DataTypes.Primitives
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Linq;
  using System.Runtime.Serialization;

  using EvraRen.Domain.DataTypes.Geometry;
  using EvraRen.Domain.DataTypes.GraphData;
  using EvraRen.Utilities;


  /// <summary>
  ///   Mercury reference neck gauge primitive. A neck gauge is an area divided into three
  ///   rectangles (top, left, bottom) determined by a line segment defining the height division.
  /// </summary>
  [DataContract(Name = "NeckGauge")]
  public sealed class ReferenceNeckGauge : ReferencePrimitiveBase,
                                IJawsRectangle,
                                IFixableLine,
                                IDividedRectangle,
                                IReferenceMultiWidthLines,
                                IStressableLine,
                                IGraphDataSelectorTypes
  {
    private bool _isInstatiated;

    /// <summary>
    /// The jaws enabled.
    /// </summary>
    [DataMember(EmitDefaultValue = false) /* Default value: false */]
    private bool _jawsEnabled;

    internal ReferenceNeckGauge(DoublePoint startPos, DoublePoint endPos, double size)
    {
      // Validate arguments.
      if (!startPos.IsValid)
        throw new ArgumentException("Reference primitives must be valid upon creation!", "startPos");
      if (!endPos.IsValid)
        throw new ArgumentException("Reference primitives must be valid upon creation!", "endPos");

      Line = new DoubleLine(startPos, endPos);

      // The gauge rectangle is a square of side size, centred on the midpoint of the gauge line.
      // For example, start (0,0), end (10,0) and size 4 give centre (5,0).
      Rectangle = new DoubleRectangle((startPos + endPos)*0.5, size, size, 0);

      if (LineIsHorizontal)
      {
        // The initial jaws area is the gauge square shifted by twice its size along X. The next
        // branch shifts it the same amount along Y.
        JawsRectangle = new DoubleRectangle(
          Rectangle.TopLeft + new DoublePoint(size * 2.0, 0), Rectangle.BottomRight + new DoublePoint(size * 2.0, 0));
      }
      else
      {
        JawsRectangle = new DoubleRectangle(
          Rectangle.TopLeft + new DoublePoint(0, size * 2.0), Rectangle.BottomRight + new DoublePoint(0, size * 2.0));
      }

      // Set the default values.
      WidthLines = new DoubleLine[0];
      // The width arrays start empty and in step with each other. An empty set of width lines has
      // no selected line, so the selection is -1.
      WidthFixedFlags = new bool[0];
      WidthLinesValidities = new bool[0];
      SelectedWidthLineId = -1;

      JawsEnabled = false;
      JawsLines = new DoubleLine[0];
      JawsLinesValidities = new bool[0];

      // This flag is also set after deserialization, because the data contract serializer does not
      // run this constructor.
      _isInstatiated = true;

      // The cross-section area starts at 1 rather than 0.
      CrossSectionArea = 1;
    }

    /// <summary> Validate the object after deserialization. </summary>
    /// <exception cref="SerializationException"> Thrown when deserialization fails. </exception>
    [OnDeserialized]
    private void OnValuesDeserialized(StreamingContext context)
    {
      // Missing width lines or their validities make the saved state unusable, so loading fails.
      if (WidthLines == null)
        throw new SerializationException("WidthLines are missing.");
      if (WidthLinesValidities == null)
        throw new SerializationException("WidthLinesValidities are missing.");

      // Missing jaws lines, jaws validities and fixed flags are replaced with empty arrays instead
      // of failing the load.
      if (JawsLines == null)
        JawsLines = new DoubleLine[0];
      if (JawsLinesValidities == null)
        JawsLinesValidities = new bool[0];

      if (WidthFixedFlags == null)
        WidthFixedFlags = new bool[0];

      // A selection index past the end of the restored width lines is reset to -1, meaning no
      // selection.
      if (SelectedWidthLineId >= WidthLines.Length)
        SelectedWidthLineId = -1;

      // A single invalid width line rejects the whole saved gauge.
      if (WidthLines.Any(wl => !wl.IsValid))
        throw new SerializationException("old format no longer supported.");

      _isInstatiated = true;
    }

    private void ObjectInvariant()
    {
    }

    /// <summary> Gets or sets whether the independent width lines can be edited independently. </summary>
    /// <value>
    /// The widths fixed independent.
    /// </value>
    [DataMember]
    public bool[] WidthFixedFlags { get; internal set; }

    /// <summary> Gets or sets a value indicating whether the width lines are independent of each other. </summary>
    /// <value>
    /// true if the width lines are independent of each each other. false if not.
    /// </value>
    [DataMember(EmitDefaultValue = false)]
    public bool AreWidthLinesIndependent { get; internal set; }

    /// <summary> Gets a value indicating whether the width is equalized. </summary>
    /// <value>
    /// true if the width is equalized. false if not.
    /// </value>
    [DataMember(EmitDefaultValue = false)]
    public bool IsWidthEqualized { get; internal set; }

    /// <summary> Gets a value indicating whether the width is enforced and what its value is. </summary>
    /// <value>
    /// The enforced width.
    /// </value>
    [DataMember(EmitDefaultValue = false)]
    public double? EnforcedWidth { get; internal set; }

    /// <summary> Gets or sets the cross section area. </summary>
    /// <value>
    /// The cross sectional area.
    /// </value>
    [DataMember(EmitDefaultValue = false)]
    public Double CrossSectionArea { get; set; }

    #region IGaugeTypesSelector

    /// <summary> Gets or sets the types of the selected graphs. </summary>
    /// <value>
    /// The graph types of the line length on the x-axis.
    /// </value>
    [DataMember(EmitDefaultValue = false)]
    public GraphDataSelectorType GraphDataSelectorTypes { get; set; }

    #endregion

    #region IJawsRectangle Members

    public bool JawsEnabled
    {
      get { return _jawsEnabled; }
      set
      {
        // The margin is in the same units as Rectangle. When horizontal, the jaws band spans from
        // 100 to 50 above the top edge. When vertical, it spans from 50 to 150 right of the right
        // edge, because margin * 2 + margin is 150.
        var margin = 50;

        // The jaws rectangle is placed only when the value goes from off to on. Turning the jaws
        // off keeps the last rectangle, and turning them on again repositions it.
        if (!_jawsEnabled && value)
        {
          //If horizontal, we are going to set the innitial value of the jaws rectangle at the top of the gauge primitive
          if (LineIsHorizontal)
          {
            JawsRectangle = new DoubleRectangle(
            Rectangle.TopLeft - new DoublePoint(0, margin * 2),
            new DoublePoint(Rectangle.BottomRight.X, Rectangle.TopLeft.Y - margin * 1));
          }
          //If vertical, we are going to set the innitial value of the jaws rectangle at the right of the gauge primitive
          else
          {
            JawsRectangle = new DoubleRectangle(
            new DoublePoint(Rectangle.BottomRight.X + margin * 1, Rectangle.TopLeft.Y),
            Rectangle.BottomRight + new DoublePoint(margin * 2 + margin, 0));
          }
        }
        _jawsEnabled = value;
      }
    }
    [DataMember]
    public DoubleRectangle JawsRectangle { get; set; }
    #endregion
    #region IJawsLine Members
    public DoubleLine JawsLine
    {
      get
      {
        if (LineIsHorizontal)
        {
          // The jaws line runs across the middle of the jaws rectangle, perpendicular to a
          // horizontal gauge. For example, a rectangle from (0,0) to (40,20) gives the line (20,0)
          // to (20,20).
          return new DoubleLine(JawsRectangle.TopLeft + new DoublePoint(JawsRectangle.Width / 2, 0),
                                JawsRectangle.BottomRight - new DoublePoint(JawsRectangle.Width / 2, 0));
        }
        // For a vertical gauge the line instead runs horizontally through the rectangle's
        // mid-height.
        return new DoubleLine(JawsRectangle.TopLeft + new DoublePoint(0, JawsRectangle.Height / 2),
                              JawsRectangle.BottomRight - new DoublePoint(0, JawsRectangle.Height / 2));
      }
    }

    [DataMember]
    public DoubleLine[] JawsLines { get; internal set; }

    [DataMember]
    public bool[] JawsLinesValidities { get; internal set; }

    #endregion

    #region IReferencePrimitiveBase Members



    public override PrimitiveType Type
    {
      get { return PrimitiveType.NeckGauge; }
    }

    internal override void Move(params DoublePoint[] locations)
    {
      // At least two locations are required, and only the first two are used. Rectangle, jaws and
      // width lines are left unchanged by a move.
      if (locations == null || locations.Length < 2)
        throw new ArgumentException("locations");

      Line = new DoubleLine(locations[0], locations[1]);
    }

    protected override GraphDataValueType[] SupportedGraphDataValueTypes2DInternal
    {
      get
      {
        // The list is sorted so that callers always see the supported types in a stable order.
        return
          GraphDataValueTypeExtensions.Lengths.Concat(GraphDataValueTypeExtensions.LengthChanges)
                                      .Concat(GraphDataValueTypeExtensions.Widths)
                                      .Concat(GraphDataValueTypeExtensions.WidthChanges)
                                      .Concat(
                                        new[]
                        {
                          GraphDataValueType.PoissonRatio, GraphDataValueType.PlasticStrainRatio,
                          GraphDataValueType.Stress, GraphDataValueType.TrueStress,
                          GraphDataValueType.DistanceFromStartPoint, GraphDataValueType.DistanceFromEndPoint,    
                        }
                                      )
                                      .OrderBy(item => item)
                                      .ToArray();
      }
    }

    public override GraphDataValueType[] SupportedGraphDataValueTypes3D
    {
      // A neck gauge offers no 3D graph values.
      get { return new GraphDataValueType[0]; }
    }

    internal override void AppendCorrelablePoints(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints,
                                                  bool invalidateEstimatedPoints)
    {
      // Fixed end points are not enqueued, so they are not correlated. The queue order is start
      // point, end point, then anchor points, and consumers that read positions back rely on this
      // order.
      if (!IsStartPointFixed)
      {
        queue.Enqueue(Line.StartPoint);
      }
      if (!IsEndPointFixed)
        queue.Enqueue(Line.EndPoint);

      // When AnchorPoints is null, anchors are disabled and nothing more is enqueued.
      if (AnchorPointsEnabled)
      {
        AnchorPoints.ForEach(queue.Enqueue);
      }
    }

    #endregion

    /// <summary> Gets the internal reference line. </summary>
    /// <value>
    /// The line.
    /// </value>
    [DataMember]
    public DoubleLine Line { get; private set; }

    /// <summary> The internal reference rectangle. </summary>
    /// <value>
    /// The rectangle.
    /// </value>
    [DataMember]
    public DoubleRectangle Rectangle { get; internal set; }

    /// <summary> Gets a value indicating whether the line is horizontal.  </summary>
    /// <value>
    /// true if the line is horizontal; false otherwise.
    /// </value>
    [DataMember(EmitDefaultValue = false)]
    public bool LineIsHorizontal { get; internal set; }

    /// <summary> Gets or sets whether the start point of the gauge line is fixed to its position. </summary>
    /// <value>
    /// true if start point fixed, false if not.
    /// </value>
    [DataMember(EmitDefaultValue = false)]
    public bool IsStartPointFixed { get; set; }

    /// <summary> Gets or sets whether the end point of the gauge line is fixed to its position. </summary>
    /// <value>
    /// true if end point fixed, false if not.
    /// </value>
    [DataMember(EmitDefaultValue = false)]
    public bool IsEndPointFixed { get; set; }

    #region IMultiWidthLines Members

    [DataMember]
    public DoubleLine[] WidthLines { get; internal set; }

    /// <summary>
    /// DefaultValue only documents the intended default. The constructor and the deserialization
    /// check are what actually set the value to -1.
    /// </summary>
    [DefaultValue(-1)]
    [DataMember]
    public int SelectedWidthLineId { get; internal set; }

    #endregion

    #region IStressableLine

    /// <summary> Gets the anchor points used to define the area of the prismatic bar. </summary>
    [DataMember]
    public DoublePoint[] AnchorPoints { get; internal set; }


    /// <summary> Gets whether anchor points are enabled. </summary>
    /// <value>
    /// true if [anchor points enabled] false if not.
    /// </value>
    public bool AnchorPointsEnabled => AnchorPoints != null;

    /// <summary> Gets the width lines validities. </summary>
    /// <value>
    /// The width lines validities.
    /// </value>
    [DataMember]
    public bool[] WidthLinesValidities { get; internal set; }

    #endregion
  }
}
