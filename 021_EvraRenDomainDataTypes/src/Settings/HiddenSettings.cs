using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.IO;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings.ExportParameters;
using EvraRen.Domain.DataTypes.Triggers;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Domain.DataTypes.Settings
{
	/// <summary>
	/// Settings that are not shown in the GUI. This is not an optimal solution, and should be restructured when time permits.
	/// </summary>
	[DataContract]
	public class HiddenSettings : ISettings
	{
		/// <summary>
		/// DataContractSerializer does not run this constructor, so every default set here must
		/// also be set by the OnDeserializing and OnDeserialized callbacks.
		/// </summary>
		public HiddenSettings()
		{
			// Reuses the OnDeserializing callback so a new instance and a deserialized one start
			// from the same defaults.
			SetDefaults(default(StreamingContext));
			// Runs after SetDefaults, which must have created the dictionary first.
			SetDictionaryDefaults();
		}

		/// <summary>
		/// Gets or sets the alias storage.
		/// </summary>
		/// <value>
		/// The alias storage.
		/// </value>
		[DataMember]
		public AliasStorage AliasStorage { get; set; }


		/// <summary>
		/// Gets or sets the live test parameters.
		/// </summary>
		/// <value>
		/// The live test parameters.
		/// </value>
		[DataMember]
		public LiveTestParameters LiveTestParameters { get; set; }


		/// <summary>
		/// Gets or sets the copy project parameters.
		/// </summary>
		/// <value>
		/// The copy project parameters.
		/// </value>
		[DataMember]
		public CopyProjectParameters CopyProjectParameters { get; set; }


		/// <summary>
		/// Gets or sets the IoServiceOutputValuesStorage. It refers to digital and analog ao/ai/dao/dai signals.
		/// </summary>
		/// <value>
		/// The IoServiceOutputValuesStorage.
		/// </value>
		[DataMember(Name = "IOServiceOutputValuesStorage")]
		public IoServiceOutputValuesStorage IoServiceOutputValuesStorage { get; set; }


		/// <summary>
		/// Gets or sets the graph data visual alarm storage.
		/// </summary>
		/// <value>
		/// The graph data visual alarm storage.
		/// </value>
		[DataMember]
		public GraphDataVisualAlarmStorage GraphDataVisualAlarmStorage { get; set; }


		/// <summary>
		/// Gets or sets the trigger storage.
		/// </summary>
		/// <value>
		/// The trigger storage.
		/// </value>
		[DataMember]
		public TriggerStorage TriggerStorage { get; set; }

		/// <summary>
		/// Gets or sets the measuredData import parameters.
		/// </summary>
		/// <value>
		/// The measuredData import parameters.
		/// </value>
		[DataMember]
		public MeasuredDataImportParameters MeasuredDataImportParameters { get; set; }



		/// <summary>
		/// Gets or sets the csv export parameters for GraphDatas.
		/// </summary>
		/// <value>
		/// The csv export parameters for GraphDatas.
		/// </value>
		[DataMember]
		public GraphDataCsvExportParameters GraphDataCsvExportParameters { get; set; }


		/// <summary>
		/// Gets or sets the csv export parameters for AreaDatas.
		/// </summary>
		/// <value>
		/// The csv export parameters for AreaDatas.
		/// </value>
		[DataMember]
		public AreaDataCsvExportParameters AreaDataCsvExportParameters { get; set; }



		/// <summary>
		/// Gets or sets the CsvSectionParameters.
		/// </summary>
		/// <value>
		/// The CsvSectionParameters.
		/// </value>
		[DataMember]
		public AreaSectionsCsvExportParameters AreaSectionsCsvExportParameters { get; set; }


		/// <summary>
		/// Gets or sets the hdf5 SectionParameters.
		/// </summary>
		/// <value>
		/// The hdf5 SectionParameters.
		/// </value>
		[DataMember]
		public AreaSectionsHdf5ExportParameters AreaSectionsHdf5ExportParameters { get; set; }


		/// <summary>
		/// Gets or sets the hdf5 export parameters.
		/// </summary>
		/// <value>
		/// The hdf5 export parameters.
		/// </value>
		[DataMember]
		public Hdf5ExportParameters Hdf5ExportParameters { get; set; }

		/// <summary>
		/// Gets or sets the stl export parameters for AreaDatas.
		/// </summary>
		[DataMember]
		public AreaDataStlExportParameters AreaDataStlExportParameters { get; set; }

		/// <summary>
		/// Gets or sets the vtk export parameters for AreaDatas.
		/// </summary>
		[DataMember]
		public AreaDataVtkExportParameters AreaDataVtkExportParameters { get; set; }


		/// <summary>
		/// Names of the active expressions, serialized via <see cref="ActiveExpressionNamesAccessor"/>.
		/// </summary>
		public HashSet<String> ActiveExpressionNames { get; private set; }

		/// <summary>
		/// Only this array is serialized; the HashSet itself carries no DataMember.
		/// </summary>
		[DataMember]
		internal String[] ActiveExpressionNamesAccessor
		{
			// Throws if ActiveExpressionNames is null, so SetDefaults must assign the accessor
			// before any serialization.
			get { return ActiveExpressionNames.ToArray(); }
			// Names are matched without regard to case, so "Foo" and "foo" collapse to one entry.
			// A null value throws, because the HashSet constructor rejects a null collection.
			set { ActiveExpressionNames = new HashSet<String>(value, StringComparer.OrdinalIgnoreCase); }
		}

		/// <summary>
		/// Names of the active filters, serialized via <see cref="ActiveFilterNamesAccessor"/>.
		/// </summary>
		public HashSet<String> ActiveFilterNames { get; private set; }

		/// <summary>
		/// Only this array is serialized; the HashSet itself carries no DataMember.
		/// </summary>
		[DataMember]
		internal String[] ActiveFilterNamesAccessor
		{
			get { return ActiveFilterNames.ToArray(); }
			// Same case-insensitive rule as the expression names; duplicates that differ only in
			// case are merged.
			set { ActiveFilterNames = new HashSet<String>(value, StringComparer.OrdinalIgnoreCase); }
		}

		/// <summary>
		/// Default graph datas.
		/// </summary>
		/// <value>
		/// The default graph datas.
		/// </value>
		[DataMember]
		public Dictionary<PrimitiveType, GraphDataValueType[]> DefaultPrimitiveGraphData { get; set; }


		/// <summary>
		/// Sets the defaults.
		/// </summary>
		/// <param name="context">The context.</param>
		[OnDeserializing]
		private void SetDefaults(StreamingContext context)
		{
			// Members missing from an older stream keep these fresh objects, because this runs
			// before the stored values are read.
			AliasStorage = new AliasStorage();
			LiveTestParameters = new LiveTestParameters();
			CopyProjectParameters = new CopyProjectParameters();
			IoServiceOutputValuesStorage = new IoServiceOutputValuesStorage();
			GraphDataVisualAlarmStorage = new GraphDataVisualAlarmStorage();
			TriggerStorage = new TriggerStorage();
			// Assigned through the accessor so the sets get the case-insensitive comparer even
			// when the stream holds no names.
			ActiveExpressionNamesAccessor = new String[] { };
			ActiveFilterNamesAccessor = new String[] { };
			MeasuredDataImportParameters = new MeasuredDataImportParameters();
			GraphDataCsvExportParameters = new GraphDataCsvExportParameters();
			AreaDataCsvExportParameters = new AreaDataCsvExportParameters();
			AreaSectionsCsvExportParameters = new AreaSectionsCsvExportParameters();
			AreaSectionsHdf5ExportParameters = new AreaSectionsHdf5ExportParameters();
			Hdf5ExportParameters = new Hdf5ExportParameters();
			AreaDataStlExportParameters = new AreaDataStlExportParameters();
			AreaDataVtkExportParameters = new AreaDataVtkExportParameters();
			// Starts empty here; the per-type defaults are added later, so stored entries are
			// never overwritten.
			DefaultPrimitiveGraphData = new Dictionary<PrimitiveType, GraphDataValueType[]>();
		}

		/// <summary>
		/// Runs after all members are read, so stored dictionary entries already exist and take
		/// precedence over the defaults.
		/// </summary>
		[OnDeserialized]
		private void OnValuesDeserialized(StreamingContext context)
		{
			// Must run before anything reads the IO output values after loading.
			IoServiceOutputValuesStorage.SetValuesOnDeserialized();
			SetDictionaryDefaults();
		}

		/// <summary>
		/// Adds only the keys that are missing. A stored entry, even an empty array, is kept as it
		/// is, and a probe type added to this list later still gets its default in old files.
		/// </summary>
		private void SetDictionaryDefaults()
		{
			DefaultPrimitiveGraphData.AddIfMissing(PrimitiveType.PointProbe, new[] { GraphDataValueType.DisplacementEuclidean });
			// An empty array means the type has no default quantities. It still counts as present,
			// so a stored value is not replaced.
			DefaultPrimitiveGraphData.AddIfMissing(PrimitiveType.RigidPlaneProbe, new GraphDataValueType[0]);
			DefaultPrimitiveGraphData.AddIfMissing(PrimitiveType.CalibrationProbe, new[] { GraphDataValueType.DisplacementEuclidean });
			DefaultPrimitiveGraphData.AddIfMissing(PrimitiveType.CalibrationLine, new[] { GraphDataValueType.LengthExtensionPercentage });
			DefaultPrimitiveGraphData.AddIfMissing(PrimitiveType.LineProbe, new[] { GraphDataValueType.LengthEuclidean, GraphDataValueType.LengthExtensionPercentage });
			DefaultPrimitiveGraphData.AddIfMissing(PrimitiveType.ChainProbe, new[] { GraphDataValueType.LengthEuclidean, GraphDataValueType.LengthExtensionPercentage });
			DefaultPrimitiveGraphData.AddIfMissing(PrimitiveType.PolylineProbe, new[] { GraphDataValueType.LengthEuclidean, GraphDataValueType.LengthExtensionPercentage });
			DefaultPrimitiveGraphData.AddIfMissing(PrimitiveType.ForceGauge, new[] { GraphDataValueType.Force });
			DefaultPrimitiveGraphData.AddIfMissing(PrimitiveType.StrainGauge, new[] { GraphDataValueType.StrainE1, GraphDataValueType.StrainE2 });
			DefaultPrimitiveGraphData.AddIfMissing(PrimitiveType.NeckGauge, new[] { GraphDataValueType.WidthExtensionPercentage });
			DefaultPrimitiveGraphData.AddIfMissing(PrimitiveType.Surface, new GraphDataValueType[0]);
			DefaultPrimitiveGraphData.AddIfMissing(PrimitiveType.GridArea, new[] { GraphDataValueType.DisplacementInX, GraphDataValueType.DisplacementInY, GraphDataValueType.StrainE1, GraphDataValueType.StrainE2 });
			DefaultPrimitiveGraphData.AddIfMissing(PrimitiveType.PivField, new[] { GraphDataValueType.DisplacementEuclidean, GraphDataValueType.DisplacementInX, GraphDataValueType.DisplacementInY });
			DefaultPrimitiveGraphData.AddIfMissing(PrimitiveType.PointGroup, new[] { GraphDataValueType.DisplacementEuclidean });
			DefaultPrimitiveGraphData.AddIfMissing(PrimitiveType.ThermalProbe, new[] { GraphDataValueType.TemperatureCelsius });
			DefaultPrimitiveGraphData.AddIfMissing(PrimitiveType.CrackProbe, new[] { GraphDataValueType.LengthEuclidean });
			DefaultPrimitiveGraphData.AddIfMissing(PrimitiveType.AngleProbe, new[] { GraphDataValueType.AngleDegrees });
			DefaultPrimitiveGraphData.AddIfMissing(PrimitiveType.ShearProbe, new[] { GraphDataValueType.ShearStrain });
			DefaultPrimitiveGraphData.AddIfMissing(PrimitiveType.CaliperLine, new GraphDataValueType[0]);
			DefaultPrimitiveGraphData.AddIfMissing(PrimitiveType.ScaleCaliperLine, new GraphDataValueType[0]);
			DefaultPrimitiveGraphData.AddIfMissing(PrimitiveType.TorsionProbe, new[] { GraphDataValueType.TwistDiffAngleDegree });
			DefaultPrimitiveGraphData.AddIfMissing(PrimitiveType.ThermalGridArea, new[] { GraphDataValueType.TemperatureCelsius, GraphDataValueType.TemperatureChangeCelsius });
		}
	}
}
