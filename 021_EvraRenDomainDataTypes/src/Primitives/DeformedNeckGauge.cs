/*
 * Holds the deformed state of a neck gauge, built from a reference gauge: a main line, width lines
 * across it, optional jaw edge lines and optional anchor points. Correlation and measurement code
 * fills and drains point queues through paired Append and Update methods, so each Update must take
 * items in exactly the order and number its Append counterpart, or the producer, put them in.
 * Width and edge trackers exchange width lines and jaw lines through their own queues; with jaws
 * enabled, the main line is rebuilt from how far the jaws moved against the reference.
 * GetGraphData compares this gauge with a baseline deformed gauge and returns line, width,
 * statistic, distance, ratio and stress graph units.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using log4net;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;


namespace EvraRen.Domain.DataTypes.Primitives
{
  /// <summary>
  /// Serialized with short contract and member names, so changing any Name value here stops
  /// existing serialized data from mapping onto these members.
  /// </summary>
  [DataContract(Name = "NG")]
  public sealed class DeformedNeckGauge : DeformedPrimitiveBase, ILine, IMultiWidthLines,
    IWidthTrackable, IStressComputable, IEdgeTrackable
  {
    private readonly ILog _log;

    /// <summary>
    /// Copied from the reference gauge; a fixed endpoint is never dequeued by
    /// UpdateCorrelablePoints or UpdateStandardDeviations, and under motion removal it is neither
    /// appended nor updated.
    /// </summary>
    private readonly bool _isEndPointFixed;
    private readonly bool _isStartPointFixed;
    /// <summary>
    /// Passed to stress graph generation in GetGraphData; set to an empty array by the constructor
    /// and by the deserialization hook.
    /// </summary>
    [DataMember(Name = "SV")]
    private ValueNamePair[] _stressValues;
    #region Reference-Primitive Storage

    //Do not store references to primitives that don't get transformed like ROIs
    private ReferenceNeckGauge _refGauge;

    #endregion

    #region Continuous Test Storage

    /// <summary>
    /// With jaws enabled, correlation writes the tracked endpoints here instead of into Line;
    /// UpdateEdgeLines falls back to this line when the first jaw line is invalid.
    /// </summary>
    private DoubleLine _correlatedLine;

    #endregion

    /// <summary>
    /// For a copied image primitive all geometry is taken over from the reference. Otherwise the
    /// arrays get the reference's lengths but keep default elements until Update calls fill them,
    /// and Line keeps a reference endpoint only where it is fixed and jaws are off, Invalid
    /// elsewhere.
    /// </summary>
    internal DeformedNeckGauge(ReferenceNeckGauge refGauge, DeformedPrimitiveCategory primitiveCategory)
    {
      _stressValues = new ValueNamePair[0];
      _log = LogManager.GetLogger(typeof(DeformedNeckGauge));

      if (refGauge == null)
      {
        throw new ArgumentNullException("refGauge");
      }

      _isStartPointFixed = refGauge.IsStartPointFixed;
      _isEndPointFixed = refGauge.IsEndPointFixed;

      _refGauge = refGauge;
      JawsEnabled = refGauge.JawsEnabled;

      // Each branch assigns AnchorPoints only when the reference has anchors; otherwise it stays
      // null, which AnchorPointsEnabled tests.
      if(primitiveCategory == DeformedPrimitiveCategory.CopiedImagePrimitive)
      {
        Line = refGauge.Line;
        // ToArray gives this gauge its own arrays, so later in-place writes such as WidthLines[i]
        // = ... do not change the reference's arrays.
        WidthLines = refGauge.WidthLines.ToArray();
        JawsLines = refGauge.JawsLines.ToArray();
        JawsRectangle = refGauge.JawsRectangle;
        JawsLine = refGauge.JawsLine;

        if(refGauge.AnchorPointsEnabled)
        {
          AnchorPoints = refGauge.AnchorPoints.ToArray();
        }
      }
      else
      {
        // Example: start fixed, end free, jaws off gives (reference start, Invalid); with jaws on
        // both ends start Invalid.
        Line = new DoubleLine(
          _isStartPointFixed && !JawsEnabled ? refGauge.Line.StartPoint : DoublePoint.Invalid,
          _isEndPointFixed && !JawsEnabled ? refGauge.Line.EndPoint : DoublePoint.Invalid);
        WidthLines = new DoubleLine[refGauge.WidthLines.Length];
        JawsLines = new DoubleLine[refGauge.JawsLines.Length];
        JawsRectangle = refGauge.JawsRectangle;
        JawsLine = refGauge.JawsLine;

        if(refGauge.AnchorPointsEnabled)
        {
          AnchorPoints = new DoublePoint[refGauge.AnchorPoints.Length];
        }
      }

      SelectedWidthLineId = refGauge.SelectedWidthLineId;
    }

    [DataMember]
    public DoubleLine[] JawsLines { get; internal set; }
    [DataMember]
    public DoubleLine JawsLine { get; internal set; }
    [DataMember]
    public DoubleRectangle JawsRectangle { get; private set; }
    /// <summary>
    /// Private but serialized; EmitDefaultValue = false leaves false out of the output.
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    private bool JawsEnabled { get; set; }
    [DataMember(Name = "L", EmitDefaultValue = false)]
    public DoubleLine Line { get; private set; }
    [DataMember(Name = "WL", EmitDefaultValue = false)]
    public DoubleLine[] WidthLines { get; private set; }
    /// <summary>
    /// -1 means no width line is selected; GetSelectedWidthLineData and GetWidthLineDistanceData
    /// treat any index outside WidthLines the same way.
    /// </summary>
    [DataMember(Name = "SWL")]
    [DefaultValue(-1)]
    public int SelectedWidthLineId { get; set; }
    [DataMember(Name = "AP", EmitDefaultValue = false)]
    public DoublePoint[] AnchorPoints { get; private set; }
    /// <summary>
    /// Derived only from whether AnchorPoints is null; AnchorPoints is not emitted when null, so
    /// the flag survives a round trip.
    /// </summary>
    public bool AnchorPointsEnabled { get { return (AnchorPoints != null); } }

    /// <summary>
    /// Stores the given array as is; GetGraphData passes it to the stress graph units.
    /// </summary>
    public void SetStressValues(ValueNamePair[] stressValues)
    {
      _stressValues = stressValues;
    }

    /// <summary>
    /// The serializer does not run the constructor, so arrays missing from the data arrive as null
    /// and are replaced by empty arrays. A selected id at or past the end is reset; for example,
    /// SWL = 3 with two width lines becomes -1.
    /// </summary>
    [OnDeserialized]
    // ReSharper disable once UnusedMember.Local
    private void OnValuesDeserialized(StreamingContext context)
    {
      if (_stressValues == null)
        _stressValues = new ValueNamePair[0];
      if (WidthLines == null)
        WidthLines = new DoubleLine[0];
      if (JawsLines == null)
        JawsLines = new DoubleLine[0];

      if(SelectedWidthLineId >= WidthLines.Length)
      {
        SelectedWidthLineId = -1;
      }
    }

    #region ReferencedPrimitive

    public override PrimitiveType Type { get { return PrimitiveType.NeckGauge; } }

    /// <summary>
    /// A gauge whose main line is invalid still counts as valid if at least one width line is
    /// valid.
    /// </summary>
    public override bool IsValid { get { return Line.IsValid || WidthLines.Any(wl => wl.IsValid); } }

    /// <summary>
    /// Dequeues start (if not fixed), end (if not fixed), then one point per anchor; the producer
    /// must enqueue in that order.
    /// </summary>
    internal override void UpdateCorrelablePoints(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints)
    {
      if (!JawsEnabled)
      {
        // Arguments are evaluated left to right, so the start point is dequeued before the end
        // point.
        Line = new DoubleLine(
          _isStartPointFixed ? Line.StartPoint : queue.Dequeue(),
          _isEndPointFixed ? Line.EndPoint : queue.Dequeue());
      }
      else
      {
        // Line is not touched here while jaws are enabled; UpdateEdgeLines derives it from the
        // jaws and uses this line as its fallback.
        _correlatedLine = new DoubleLine(
          _isStartPointFixed ? Line.StartPoint : queue.Dequeue(),
          _isEndPointFixed ? Line.EndPoint : queue.Dequeue());
      }

      if(AnchorPointsEnabled)
      {
        for(var i = 0; i < AnchorPoints.Length; ++i)
        {
          AnchorPoints[i] = queue.Dequeue();
        }
      }
    }

    /// <summary>
    /// Discards exactly as many items as UpdateCorrelablePoints would take, so the queue stays
    /// aligned for the next primitive; the values themselves are dropped.
    /// </summary>
    internal override void UpdateStandardDeviations(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints)
    {
      if (!_isStartPointFixed)
      {
        queue.Dequeue();
      }
      if (!_isEndPointFixed)
      {
        queue.Dequeue();
      }
      if (AnchorPointsEnabled)
      {
        for (var i = 0; i < AnchorPoints.Length; ++i)
        {
          queue.Dequeue();
        }
      }
    }

    #region Overrides of ReferencedPrimitive

    /// <summary>
    /// Order: line start, line end, first jaw line's two points, each width line's start and end,
    /// then anchors. Example: jaws on, two width lines, no anchors, no motion removal gives 2 + 2 +
    /// 4 = 8 points. UpdateAllMeasuredPoints must read them back in the same order.
    /// </summary>
    internal override void AppendAllMeasuredPoints(Queue<DoublePoint> queue, bool reasonIsMotionRemoval)
    {
      // Under motion removal a fixed endpoint is skipped; UpdateAllMeasuredPoints applies the same
      // condition when reading.
      if (!(reasonIsMotionRemoval && _isStartPointFixed))
      {
        queue.Enqueue(Line.StartPoint);
      }
      if (!(reasonIsMotionRemoval && _isEndPointFixed))
      {
        queue.Enqueue(Line.EndPoint);
      }
      // Only JawsLines[0] takes part, so JawsLines needs at least one entry whenever jaws are
      // enabled.
      if (JawsEnabled)
      {
        queue.Enqueue(JawsLines[0].StartPoint);
        queue.Enqueue(JawsLines[0].EndPoint);
      }

      foreach (DoubleLine t in WidthLines)
      {
        queue.Enqueue(t.StartPoint);
        queue.Enqueue(t.EndPoint);
      }

      if(AnchorPointsEnabled)
      {
        AnchorPoints.ForEach(queue.Enqueue);
      }
    }

    /// <summary>
    /// Writes width, jaw and anchor results in place into the existing arrays, so their lengths
    /// must match what AppendAllMeasuredPoints enqueued.
    /// </summary>
    internal override void UpdateAllMeasuredPoints(Queue<DoublePoint> queue, bool reasonIsMotionRemoval)
    {
      Line = new DoubleLine(
                  reasonIsMotionRemoval && _isStartPointFixed ? Line.StartPoint : queue.Dequeue(),
                  reasonIsMotionRemoval && _isEndPointFixed ? Line.EndPoint : queue.Dequeue());

      if (JawsEnabled)
      {
        JawsLines[0] = new DoubleLine(queue.Dequeue(), queue.Dequeue());
      }
      for (var i = 0; i < WidthLines.Length; ++i)
        WidthLines[i] = new DoubleLine(queue.Dequeue(), queue.Dequeue());

      if(AnchorPointsEnabled)
      {
        for(var i = 0; i < AnchorPoints.Length; ++i)
        {
          AnchorPoints[i] = queue.Dequeue();
        }
      }
    }

    /// <summary>
    /// refPrimitiveData is the baseline deformed gauge this one is compared against. Both arguments
    /// must be neck gauges, otherwise NotSupportedException is thrown. Units are added as line,
    /// selected width, statistics, independent widths, ratios, then stress.
    /// </summary>
    internal override IList<PrimitiveGraphDataUnit> GetGraphData(ReferencePrimitiveBase refPrimitiveInfo, DeformedPrimitiveBase refPrimitiveData, IHelperConstantProvider constantProvider)
    {
      //Both base primitives must be either both null or both non-null.
      //No double checks needed.
      if (!(refPrimitiveInfo is ReferenceNeckGauge refPrimInfoNg))
      {
        throw new NotSupportedException("Invalid reference primitive type.");
      }

      if (!(refPrimitiveData is DeformedNeckGauge refPrimDataNg))
      {
        throw new NotSupportedException("Invalid reference primitive type.");
      }

      // Computed once per width line and shared by the three width helpers below.
      var allWidthData = GetAllWidthData(refPrimInfoNg, refPrimDataNg);
      var graphData = new List<PrimitiveGraphDataUnit>();

      graphData.AddRange(PrimitiveGraphDataGeneration.GetLineGraphDataUnits(Line.Vector,
                            refPrimDataNg.Line.Vector, refPrimitiveInfo, refPrimInfoNg.Line));

      graphData.AddRange(GetSelectedWidthLineData(refPrimInfoNg, allWidthData));
      graphData.AddRange(GetStatisticalWidthLineData(refPrimInfoNg, allWidthData));
      graphData.AddRange(GetIndependentWidthLineData(refPrimInfoNg, allWidthData));
      graphData.AddRange(GetRatioData(refPrimInfoNg, refPrimDataNg));

      graphData.AddRange(
        PrimitiveGraphDataGeneration.GetStressGraphDataUnits(
          _stressValues,
          Line.Vector,
          refPrimDataNg.Line.Vector,
          refPrimitiveInfo,
          refPrimInfoNg.Line
        )
      );
      return graphData;
    }

    /// <summary>
    /// For each index, the perpendicular width vectors of this gauge and the baseline are passed
    /// with the reference's width line. refInfo.WidthLines must have at least as many entries as
    /// this gauge's WidthLines, or indexing throws.
    /// </summary>
    private ICollection<PrimitiveGraphDataUnit>[] GetAllWidthData(ReferenceNeckGauge refInfo, DeformedNeckGauge refGauge)
    {
      var allWidthData = new ICollection<PrimitiveGraphDataUnit>[WidthLines.Length];

      for (var i = 0; i < allWidthData.Length; ++i)
      {
        DoublePoint widthVector = GetPerpendicularWidthVector(i);
        DoublePoint refWidthVector = refGauge.GetPerpendicularWidthVector(i);
        DoubleLine refWidthLine = refInfo.WidthLines[i];

        allWidthData[i] = PrimitiveGraphDataGeneration.GetWidthGraphDataUnits(widthVector,
          refWidthVector, refInfo, refWidthLine);
      }

      return allWidthData;
    }

    /// <summary>
    /// The global neck detection setting picks whether the selected line is labelled SectionLongest
    /// or SectionShortest. A valid selected id relabels that line's units; otherwise width units
    /// built from invalid vectors and an invalid line stand in. Distance units for the same id
    /// follow.
    /// </summary>
    private ICollection<PrimitiveGraphDataUnit> GetSelectedWidthLineData(ReferenceNeckGauge refInfo,
                                  ICollection<PrimitiveGraphDataUnit>[] allWidthData)
    {
      var neckDetectionParams =
                EvraRen.Utilities.DomainTools.SettingsLocator.Instance.GetSettings<ComputationSettings>().
                          WidthMeasurementParameters.NeckDetectionParameters;

      var selectLongest = neckDetectionParams.SelectLongest;
      var sectionSelector =
        selectLongest ? GraphDataSelectorType.SectionLongest : GraphDataSelectorType.SectionShortest;

      var graphData = new List<PrimitiveGraphDataUnit>();

      //had SelectedWidthLine == -1, which crashed
      if (SelectedWidthLineId >= 0 && SelectedWidthLineId < allWidthData.Length)
      {
        // Each unit is rebuilt with the same value, type and source but the section selector,
        // replacing its original selector.
        graphData.AddRange(allWidthData[SelectedWidthLineId].Select(item => 
          new PrimitiveGraphDataUnit(item.DataValue, item.ValueType, item.SourcePrimitive, sectionSelector)));
      }
      else
      {
        graphData.AddRange(PrimitiveGraphDataGeneration.GetWidthGraphDataUnits(DoublePoint.Invalid, DoublePoint.Invalid,
                                                                               refInfo, DoubleLine.Invalid, sectionSelector));
      }

      var widthLineCorrData = GetWidthLineDistanceData(refInfo, SelectedWidthLineId,
        sectionSelector);
      graphData.AddRange(widthLineCorrData);

      return graphData;
    }

    private ICollection<PrimitiveGraphDataUnit> GetIndependentWidthLineData(ReferenceNeckGauge refInfo,
                                    ICollection<PrimitiveGraphDataUnit>[] allWidthData)
    {
      // Per-line output appears only when the reference marks its width lines as independent.
      if (!refInfo.AreWidthLinesIndependent)
      {
        return new PrimitiveGraphDataUnit[0];
      }

      var graphData = new List<PrimitiveGraphDataUnit>();

      for (var i = 0; i < WidthLines.Length; i++)
      {
        // Each width line's units and distances carry a label generated from its index.
        var descriptor = i.GenerateLabelFromId();
        graphData.AddRange(allWidthData[i].Select(item =>
            new PrimitiveGraphDataUnit(item.DataValue, item.ValueType, item.SourcePrimitive, GraphDataSelectorType.Section, descriptor)));

        var widthLineCorrData = GetWidthLineDistanceData(refInfo, i, GraphDataSelectorType.Section);
        graphData.AddRange(widthLineCorrData);
      }

      return graphData;
    }

    /// <summary>
    /// For each value type chosen on the reference, gathers that value from every width line, drops
    /// nulls, and adds one unit per requested statistic flag. A type missing from any line is
    /// skipped; Single throws if a line has that type twice. With no non-null values every
    /// statistic is null.
    /// </summary>
    private ICollection<PrimitiveGraphDataUnit> GetStatisticalWidthLineData(ReferenceNeckGauge refInfo,
                                                ICollection<PrimitiveGraphDataUnit>[] allWidthData)
    {
      var graphData = new List<PrimitiveGraphDataUnit>();

      foreach (var valueType in refInfo.SelectedValueTypes)
      {
        if (allWidthData.Any(item => item.All(dataUnit => dataUnit.ValueType != valueType)))
        {
          continue;
        }

        var values = allWidthData.Select(item => item.Single(dataUnit => dataUnit.ValueType == valueType))
                                 .Select(item => item.DataValue).Where(item => item.HasValue).
                                 Select(item => item.Value).ToArray();

        if (refInfo.GraphDataSelectorTypes.HasFlag(GraphDataSelectorType.Average))
        {
          double? averageValue = values.Length == 0 ? (double?)null : values.Average();
          graphData.Add(new PrimitiveGraphDataUnit(averageValue, valueType, refInfo, GraphDataSelectorType.Average, null));
        }

        if (refInfo.GraphDataSelectorTypes.HasFlag(GraphDataSelectorType.Minimum))
        {
          double? minValue = values.Length == 0 ? (double?)null : values.Min();
          graphData.Add(new PrimitiveGraphDataUnit(minValue, valueType, refInfo, GraphDataSelectorType.Minimum, null));
        }

        if (refInfo.GraphDataSelectorTypes.HasFlag(GraphDataSelectorType.Maximum))
        {
          double? maxValue = values.Length == 0 ? (double?)null : values.Max();
          graphData.Add(new PrimitiveGraphDataUnit(maxValue, valueType, refInfo, GraphDataSelectorType.Maximum, null));
        }

        if (refInfo.GraphDataSelectorTypes.HasFlag(GraphDataSelectorType.Median))
        {
          // Takes the sorted element at index Length / 2, so an even count gives the upper middle
          // value: {1, 2, 3, 4} gives 3, not 2.5.
          double? middleValue = values.Length == 0 ? (double?)null : values.OrderBy(item => item).ElementAt(values.Length / 2);
          graphData.Add(new PrimitiveGraphDataUnit(middleValue, valueType, refInfo, GraphDataSelectorType.Median, null));
        }

        if (refInfo.GraphDataSelectorTypes.HasFlag(GraphDataSelectorType.StandardDeviation))
        {
          double? averageValue = values.Length == 0 ? (double?)null : values.Average();
          // Population deviation, dividing by n: {2, 4} has mean 3, squared differences 1 and 1,
          // mean 1, result 1.
          double? stdValue = values.Length == 0
            ? (double?)null
            : Math.Sqrt(values.Average(value => Math.Pow(value - averageValue.Value, 2)));
          graphData.Add(new PrimitiveGraphDataUnit(stdValue, valueType, refInfo, GraphDataSelectorType.StandardDeviation, null));
        }
      }

      return graphData;
    }

    /// <summary>
    /// Distance along the neck axis from each main-line endpoint to the width line's midpoint. A
    /// horizontal gauge uses X coordinates, otherwise Y. Example: horizontal, width line from x =
    /// 40 to x = 42 gives midpoint 41; start at x = 10 gives 31 and end at x = 90 gives 49. An
    /// invalid endpoint yields null.
    /// </summary>
    private ICollection<PrimitiveGraphDataUnit> GetWidthLineDistanceData(
                                      ReferenceNeckGauge refInfo, int widthLineId,
                                      GraphDataSelectorType selectorType)
    {
      var widthLine = widthLineId >= 0 && widthLineId < WidthLines.Length ? WidthLines[widthLineId] : DoubleLine.Invalid;
      var descriptor = (widthLineId < 0) ? null : widthLineId.GenerateLabelFromId();

      //MarkPattern Aligner might detect a width line later and the distance is to be calculated again at the next measurement,
      //therefore returning undefined values is needed because we cant change what is there now
      if (!widthLine.IsValid)
      {
        // Both value types are still returned, with null values, so callers always get the same
        // pair of units.
        return new[]
             {
               new PrimitiveGraphDataUnit(null, GraphDataValueType.DistanceFromStartPoint, refInfo, selectorType, descriptor),
               new PrimitiveGraphDataUnit(null, GraphDataValueType.DistanceFromEndPoint, refInfo, selectorType, descriptor)
             };
      }

      double? sd1, ed1;

      if (refInfo.LineIsHorizontal)
      {
        var ngMiddleY = (widthLine.StartPoint.X + widthLine.EndPoint.X) / 2;

        sd1 = !Line.StartPoint.IsValid ? null : (double?)Math.Abs(Line.StartPoint.X - ngMiddleY);
        ed1 = !Line.EndPoint.IsValid ? null : (double?)Math.Abs(Line.EndPoint.X - ngMiddleY);
      }
      else
      {
        var ngMiddleX = (widthLine.StartPoint.Y + widthLine.EndPoint.Y) / 2;

        sd1 = !Line.StartPoint.IsValid ? null : (double?)Math.Abs(Line.StartPoint.Y - ngMiddleX);
        ed1 = !Line.EndPoint.IsValid ? null : (double?)Math.Abs(Line.EndPoint.Y - ngMiddleX);
      }

      return new[]
             {
               new PrimitiveGraphDataUnit(sd1, GraphDataValueType.DistanceFromStartPoint, refInfo, selectorType, descriptor),
               new PrimitiveGraphDataUnit(ed1, GraphDataValueType.DistanceFromEndPoint, refInfo, selectorType, descriptor)
             };
    }

    /// <summary>
    /// Width lengths are averaged only over lines that have a length, and separately for the
    /// baseline, for this gauge and for the relative changes; the baseline's WidthLines is indexed
    /// by this gauge's count. Results are the Poisson ratio and the plastic strain ratio.
    /// </summary>
    private ICollection<PrimitiveGraphDataUnit> GetRatioData(ReferencePrimitiveBase refInfo, DeformedNeckGauge refGauge)
    {

      double? neckLineStdLength1 = refGauge.Line.NullableLength;
      double? neckLineDefLength1 = Line.NullableLength;
      double? neckLineLengthVariation1 = Line.RelativeLengthChangeTo(refGauge.Line);

      double stdWidthSum = 0;
      double defWidthSum = 0;
      double deltaWidthSum = 0;

      // These hold counts of contributing lines, used as divisors below.
      int stdWidthAverage = 0;
      int defWidthAverage = 0;
      int deltaWidthAverage = 0;

      for (var i = 0; i < WidthLines.Length; ++i)
      {
        double? refWidthSum = refGauge.WidthLines[i].NullableLength;

        if (refWidthSum.HasValue)
        {
          stdWidthSum += refWidthSum.Value;
          ++stdWidthAverage;
        }

        double? defWidthSumVal = WidthLines[i].NullableLength;

        if (defWidthSumVal.HasValue)
        {
          defWidthSum += defWidthSumVal.Value;
          ++defWidthAverage;
        }

        double? deltaWidthSumVal = CalculateWidthRelativeChange(i, refGauge);

        if (deltaWidthSumVal.HasValue)
        {
          deltaWidthSum += deltaWidthSumVal.Value;
          ++deltaWidthAverage;
        }
      }

      double? stdWidthLength1 = stdWidthAverage > 0 ? stdWidthSum / stdWidthAverage : (double?)null;
      double? defWidthLength1 = defWidthAverage > 0 ? defWidthSum / defWidthAverage : (double?)null;
      double? deltaWidthLength1 = deltaWidthAverage > 0 ? deltaWidthSum / deltaWidthAverage : (double?)null;

      // Negated mean width change over the main line's length change, null if either is missing or
      // the length change is within double.Epsilon of zero. Example: width change -1 and length
      // change 2 give 0.5.
      double? poissonRatio1 = !deltaWidthLength1.HasValue || !neckLineLengthVariation1.HasValue
                                || Math.Abs(neckLineLengthVariation1.Value) <= double.Epsilon ? (double?)null :
                                -deltaWidthLength1.Value / neckLineLengthVariation1.Value;

      // ln(baseline width / current width). Example: 10 to 9 gives ln(1.111) ≈ 0.105.
      double? minorTrueStrain1 = !stdWidthLength1.HasValue || !defWidthLength1.HasValue ? (double?)null :
                                Math.Log(stdWidthLength1.Value / defWidthLength1.Value);

      // ln(current length × width / (baseline length × width)). Example: length 50 to 55 and width
      // 10 to 9 give ln(495 / 500) ≈ -0.01005, so the ratio below is about -10.5.
      double? majorTrueStrain1 = !neckLineStdLength1.HasValue || !neckLineDefLength1.HasValue ||
                                !stdWidthLength1.HasValue || !defWidthLength1.HasValue ? (double?)null :
                                Math.Log(neckLineDefLength1.Value * defWidthLength1.Value / (neckLineStdLength1.Value * stdWidthLength1.Value));

      double? pSR1 = !minorTrueStrain1.HasValue || !majorTrueStrain1.HasValue ||
                Math.Abs(majorTrueStrain1.Value) <= double.Epsilon ? (double?) null :
                    minorTrueStrain1.Value / majorTrueStrain1.Value;

      return new[]
             { new PrimitiveGraphDataUnit(poissonRatio1, GraphDataValueType.PoissonRatio, refInfo, GraphDataSelectorType.SectionsAll),
               new PrimitiveGraphDataUnit(pSR1, GraphDataValueType.PlasticStrainRatio, refInfo, GraphDataSelectorType.SectionsAll)};
    }

    #endregion

    #endregion

    #region EdgeTrackable

    /// <summary>
    /// With anchors, one zero-length line per anchor is enqueued; otherwise a single line, the
    /// reference's when this line is invalid.
    /// </summary>
    public void AppendWidthTrackedLine(Queue<DoubleLine> queue)
    {
      if (AnchorPointsEnabled)
      {
        AnchorPoints.ForEach(pt => queue.Enqueue(new DoubleLine(pt, pt)));
      }
      else
      {
        queue.Enqueue(Line.IsValid ? Line : _refGauge.Line);
      }
    }

    /// <summary>
    /// With anchors, each width line goes as its own one-element array; otherwise the whole array
    /// goes as one item. UpdateWidthLines reads the results back with the same split.
    /// </summary>
    public void AppendWidthLines(Queue<DoubleLine[]> queue)
    {
      if (AnchorPointsEnabled)
      {
        WidthLines.ForEach(line => queue.Enqueue(new []{line}));
      }
      else
      {
        queue.Enqueue(WidthLines);
      }
    }

    /// <summary>
    /// With anchors, exactly WidthLines.Length items are dequeued and each must hold one line, or
    /// Single throws. Otherwise one item replaces the whole array, so its length may change. A null
    /// item leaves the existing lines unchanged.
    /// </summary>
    public void UpdateWidthLines(Queue<DoubleLine[]> linesQueue)
    {
      if (AnchorPointsEnabled)
      {
        for (int i = 0; i < WidthLines.Length; i++)
        {
          DoubleLine[] item = linesQueue.Dequeue();
          if (item != null)
          {
            WidthLines[i] = item.Single();
          }
        }
      }
      else
      {
        DoubleLine[] item = linesQueue.Dequeue();
        if (item != null)
        {
          WidthLines = item;
        }
      }
    }

    /// <summary>
    /// Projects the width line onto the unit normal of the neck line, which falls back to the
    /// reference line when Line is invalid. Example: neck (10, 0) normalizes to (1, 0) with normal
    /// (0, -1); width (2, 5) gives dot -5 and result (0, 5), so only the 5 across the neck counts.
    /// </summary>
    private DoublePoint GetPerpendicularWidthVector(int widthIndex)
    {
      if (widthIndex < 0 || widthIndex >= WidthLines.Length || !WidthLines[widthIndex].IsValid)
      {
        return DoublePoint.Invalid;
      }

      var neckLine = Line.IsValid ? Line : _refGauge?.Line ?? DoubleLine.Invalid;

      if (!neckLine.IsValid)
      {
        return DoublePoint.Invalid;
      }

      var neckVectorNormalized = neckLine.Vector.GetNormalized();
      DoublePoint orthogonalVector = new DoublePoint(neckVectorNormalized.Y, -neckVectorNormalized.X);
      var dot = WidthLines[widthIndex].Vector.Dot(orthogonalVector);

      return orthogonalVector*dot;
    }

    private double? CalculateWidthLength(int lineId)
    {
      return GetPerpendicularWidthVector(lineId).NullableLength();
    }

    /// <summary>
    /// (width / baseline width - 1) × 100, using lifted nullable arithmetic, so a missing length on
    /// either side yields null. Example: 9 against 10 gives -10.
    /// </summary>
    private double? CalculateWidthRelativeChange(int lineId, DeformedNeckGauge refGauge)
    {
      const double pseudoPercentage = 100;
      const double pseudoOneHundredPercent = 1;
      var widthLength = CalculateWidthLength(lineId);
      var refWidthLength = refGauge.CalculateWidthLength(lineId);
      var ratio = widthLength/refWidthLength;
      var ratioMinusOneHundredPercent = ratio - pseudoOneHundredPercent;

      return ratioMinusOneHundredPercent * pseudoPercentage;
    }

    #region Overrides of EdgeTrackable

    /// <summary>
    /// Enqueues nothing while jaws are disabled, so the edge tracker receives no entry for this
    /// gauge.
    /// </summary>
    public void AppendEdgeRectangles(Queue<DoubleRectangle> queue)
    {
      if (JawsEnabled)
      {
        queue.Enqueue(JawsRectangle);
      }
    }

    public void AppendEdgeRectangleMiddleLines(Queue<DoubleLine> queue)
    {
      if (JawsEnabled)
      {
        queue.Enqueue(JawsLine);
      }
    }

    /// <summary>
    /// Only with jaws enabled; UpdateEdgeLines dequeues under the same condition, keeping the queue
    /// aligned.
    /// </summary>
    public void AppendEdgeLines(Queue<DoubleLine[]> queue)
    {
      if (JawsEnabled)
      {
        queue.Enqueue(JawsLines);
      }
    }

    /// <summary>
    /// A null item keeps the current jaw lines. When the first jaw line is valid, each reference
    /// line endpoint moves by its jaw endpoint's displacement: reference jaw start (100, 50) now at
    /// (104, 51) moves the line start by (4, 1). Otherwise the correlated line, or the reference
    /// line, is used.
    /// </summary>
    public void UpdateEdgeLines(Queue<DoubleLine[]> linesQueue)
    {
      if (JawsEnabled)
      {
        var item = linesQueue.Dequeue();
        if (item != null)
        {
          JawsLines = item;
        }

        if (JawsLines[0].IsValid)
        {
          var jawStartXOffset = _refGauge.JawsLines[0].StartPoint - JawsLines[0].StartPoint;
          var jawEndXOffset = _refGauge.JawsLines[0].EndPoint - JawsLines[0].EndPoint;
          Line = new DoubleLine(_refGauge.Line.StartPoint - jawStartXOffset, _refGauge.Line.EndPoint - jawEndXOffset);
        }
        else
        {
          Line = _correlatedLine.IsValid ? _correlatedLine : _refGauge.Line;
        }
      }

    }
    #endregion

    #endregion


  }
}
