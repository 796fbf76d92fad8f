/*
 * Keeps the whole state of one project: a frame store, one scene store per non-null group config,
 * four per-frame graph-data caches, the reference/end frame indices, and snapshots of settings, id
 * counters, version and camera sync that are written through the DataContract members. A project
 * is created empty, built from an importer, or deserialized; after deserialization
 * SetValuesOnDeserialized must run before use, because it rebuilds the paths, caches, event hooks
 * and background notifier that are not serialized. The graph caches stay index-aligned with the
 * frame count under _graphDataLock. GetGraphData fills them lazily, and the clear, invalidate and
 * reduce methods reset them. Live frames enter through TryAddFrameStorageData, which grows every
 * per-frame structure and then raises FramesAdded or queues a copy of the frames to a background
 * notifier that re-raises ComputedDataSet.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using log4net;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Domain.Computation.Computers;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.Repository.Scenes;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Domain.Repository
{
	#region ProjectStorage

	/// <summary>
	/// DataContractSerializer runs no constructors or field initializers, so every non-DataMember
	/// field is null or default after loading; OnValuesDeserialized and SetValuesOnDeserialized
	/// assign them again.
	/// </summary>
	[DataContract]
	public sealed class ProjectStorage : IProjectStorage, IFramesProvider, IDisposable
	{
		#region Fields

		private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Only read when loading older files: OnValuesDeserialized turns a true value into
		/// ProjectType.ExtensometerCalibration and resets it. EmitDefaultValue=false then keeps it
		/// out of later saves.
		/// </summary>
		[DataMember(EmitDefaultValue = false, Name = "IsCalibrationProject")] private bool _legacyIsCalibrationProject;

		[DataMember(Name = "FrameStorage")] private readonly FrameStorage _frameStorage;
		[DataMember(Name = "SceneStorages")] private readonly SceneStorage[] _sceneStorages;

		/// <summary>
		/// Not readonly because deserialization skips this initializer, and OnValuesDeserialized
		/// has to assign a fresh lock object.
		/// </summary>
		private object _graphDataLock = new object();
		/// <summary>
		/// The four lists below are indexed by frame index and kept at equal length. Each accepted
		/// frame adds one null slot, and they are reduced and cleared together. A null slot means
		/// "not computed yet" and is filled on demand by GetGraphData.
		/// </summary>
		private List<MeasuredGraphDataUnit[]> _measuredGraphData;
		private List<GraphDataUnitBase[]> _externalGraphData;
		/// <summary>
		/// Stores the backstop each cached external entry was built with. A cached entry is reused
		/// only when its stored backstop is &gt;= the requested one.
		/// </summary>
		private List<ExternalDataBackstopType> _externalGraphDataBackstops;
		private List<GraphFrameData> _mergedGraphData;

		/// <summary>
		/// -1 means no reference frame. Otherwise it is a 0-based frame index. Measured graph data
		/// is computed relative to this frame.
		/// </summary>
		[DataMember(Name = "ReferenceFrameIndex")] private int _referenceFrameIndexOrNegative;

		[DataMember(Name = "EndFrameIndex")] private int _endFrameIndexOrNegative;
		/// <summary>
		/// Null means no mark is set; ReInitialize and both reduce methods reset it to null.
		/// </summary>
		[DataMember(Name = "TimeSliceMark")] private int? _timeSliceMark;

		/// <summary>
		/// These four are filled from the executing assembly's version in OnValuesSerializing.
		/// CheckProjectFromOlderVersion compares only the major and minor parts.
		/// </summary>
		[DataMember(Name = "ProgramVersionMajor")] private int _programVersionMajor;
		[DataMember(Name = "ProgramVersionMinor")] private int _programVersionMinor;
		[DataMember(Name = "ProgramBuildNumber")] private int _programBuildNumber;
		[DataMember(Name = "ProgramRevisionNumber")] private int _programRevisionNumber;

		/// <summary>
		/// Settings snapshots taken in OnValuesSerializing. After loading, SetValuesOnDeserialized
		/// registers them and then sets these fields to null, so ImportProjectSettings works only
		/// before that call.
		/// </summary>
		[DataMember(Name = "PresentationSettings")] private PresentationSettings _presentationSettings;
		[DataMember(Name = "ProjectSettings")] private ComputationSettings _computationSettings;
		[DataMember(Name = "HiddenSettings")] private HiddenSettings _hiddenSettings;

		/// <summary>
		/// Snapshot of the id service counters. After loading it is handed to UniqueIdService in
		/// SetValuesOnDeserialized and then nulled.
		/// </summary>
		[DataMember(Name = "UniqueIdCounters")]
		private Dictionary<ProjectUniqueIdType, int> _uniqueIdCounters;

		/// <summary>
		/// Sync state captured at save time and replayed by TryToCreateCameraSet. The parameters
		/// are dropped after that first replay.
		/// </summary>
		[DataMember(Name = "CamSyncActive")] private bool _camSyncActive;
		[DataMember(Name = "CamSyncParameters")] private CameraSyncParameters _camSyncParameters;

		/// <summary>
		/// Null means never set; ProjectLocked reads null as false.
		/// </summary>
		[DataMember(Name = "ProjectLocker")] private bool? _projectLocked;

		/// <summary>
		/// Delivers ComputedDataSet for frames whose data is not computed in the live loop; it is
		/// created by InitBackgroundNotifier.
		/// </summary>
		private BackgroundThreadQueuingNotifier<FramesEventArgs> _notComputedDataNotifier;
		/// <summary>
		/// Queried in array order, up to the provider matching the requested backstop; see
		/// GetExternalGraphData.
		/// </summary>
		private IExternalGraphDataProvider[] _externalGraphDataProviders;

		#endregion Fields

		#region Creation

		/// <summary>
		/// Builds an empty project: the graph lists start empty and both indices are -1, and frames
		/// arrive later through TryAddFrameStorageData. The passed settings instances are
		/// registered with SettingsLocator.
		/// </summary>
		internal ProjectStorage(string projectFilePath, PresentationSettings presentationSettings, ComputationSettings computationSettings,
			SceneSetup cameraSetup, CameraLibrary cameraLibrary, ProjectType projectType)
		{
			if (string.IsNullOrEmpty(projectFilePath))
				throw new ArgumentException("projectFilePath");
			if (presentationSettings == null)
				throw new ArgumentNullException("presentationSettings");
			if (computationSettings == null)
				throw new ArgumentNullException("computationSettings");
			if (cameraSetup == null)
				throw new ArgumentNullException("cameraSetup");
			if (cameraLibrary == null)
				throw new ArgumentNullException("cameraLibrary");

			FilePaths = new ProjectFilePaths(projectFilePath);
			FilePaths.RecreateDirectoryStructure(cameraSetup.CameraCount);

			HiddenSettings hiddenSettings = new HiddenSettings();
			RegisterProjectSettings(presentationSettings, computationSettings, hiddenSettings);

			_frameStorage = new FrameStorage(cameraLibrary, cameraSetup, FilePaths);

			// Data length 0, since no frames exist yet.
			_sceneStorages = CreateSceneStoragesFromConfig(cameraSetup.GroupConfigs, FilePaths, 0);

			RegisterSceneStorageEvents();

			_measuredGraphData = new List<MeasuredGraphDataUnit[]>();
			_externalGraphData = new List<GraphDataUnitBase[]>();
			_externalGraphDataBackstops = new List<ExternalDataBackstopType>();
			_mergedGraphData = new List<GraphFrameData>();

			InitBackgroundNotifier();

			// The chained assignment runs the EndFrameIndexOrNegative setter. -1 passes its check
			// for any frame count, including 0.
			_referenceFrameIndexOrNegative = EndFrameIndexOrNegative = -1;
			ProjectType = projectType;
		}

		/// <remarks>
		/// Ensure all data is copied from 'importer'. Not an 'idempotent' operation.
		/// </remarks>
		internal ProjectStorage(string projectFilePath, PresentationSettings presentationSettings, ComputationSettings computationSettings,
			SceneSetup cameraSetup, Repository.Import.DataImporter importer, bool importSensorDataIfAvailable)
		{
			if (string.IsNullOrEmpty(projectFilePath))
				throw new ArgumentException("projectFilePath");
			if (presentationSettings == null)
				throw new ArgumentNullException("presentationSettings");
			if (computationSettings == null)
				throw new ArgumentNullException("computationSettings");
			if (cameraSetup == null)
				throw new ArgumentNullException("cameraSetup");
			if (importer == null)
				throw new ArgumentNullException("importer");

			FilePaths = new ProjectFilePaths(projectFilePath);
			// The directory layout also includes the import source directories of every group.
			FilePaths.RecreateDirectoryStructure(cameraSetup.CameraCount, cameraSetup.GroupConfigs.SelectMany(item => item.ImportSourceDirectories).ToArray());

			HiddenSettings hiddenSettings = new HiddenSettings();
			RegisterProjectSettings(presentationSettings, computationSettings, hiddenSettings);

			// The importer builds the frame storage. Its Count then sizes the scene storages and
			// the four graph lists.
			_frameStorage = importer.ImportFilesOrVideo(cameraSetup, FilePaths, importSensorDataIfAvailable);

			_sceneStorages = CreateSceneStoragesFromConfig(cameraSetup.GroupConfigs, FilePaths, _frameStorage.Count);

			RegisterSceneStorageEvents();

			// Allocating an array of Count null elements and converting it gives one null slot per
			// frame. For example, 50 imported frames give 50 uncomputed slots in each list.
			_measuredGraphData = new MeasuredGraphDataUnit[_frameStorage.Count][].ToList();
			_externalGraphData = new GraphDataUnitBase[_frameStorage.Count][].ToList();
			_externalGraphDataBackstops = new ExternalDataBackstopType[_frameStorage.Count].ToList();
			_mergedGraphData = new GraphFrameData[_frameStorage.Count].ToList();

			InitBackgroundNotifier();

			// Reference is set to the first imported frame and end to the last one.
			_referenceFrameIndexOrNegative = 0;
			EndFrameIndexOrNegative = _frameStorage.Count - 1;
		}

		#endregion Creation

		#region Properties

		/// <summary>
		/// With EmitDefaultValue=false, the enum's default value is not written to the file.
		/// </summary>
		[DataMember(EmitDefaultValue = false)]
		public ProjectType ProjectType { get; internal set; }

		public IReadOnlyList<ISceneStorage> SceneStorages
		{
			get { return _sceneStorages; }
		}

		public ProjectFilePaths FilePaths { get; private set; }
		public IFrameStorage FrameStorage
		{
			get { return _frameStorage; }
		}

		public IOpenedCameraSet CameraSet
		{
			get { return _frameStorage.CameraSet; }
		}

		public bool IsEmpty
		{
			get { return FrameStorage.IsEmpty; }
		}

		public int ReferenceFrameIndexOrNegative
		{
			get { return _referenceFrameIndexOrNegative; }
			set
			{
				// Only the upper bound is checked; negative values are accepted, and -1 means "no
				// reference".
				if (value >= FrameStorage.Count)
					throw new ArgumentOutOfRangeException(
						"value", "The reference frame index cannot be higher than the actual number of frames");
				// Setting the same index returns early, so no clearing or events are raised.
				if (value == _referenceFrameIndexOrNegative)
					return;

				_referenceFrameIndexOrNegative = value;
				// Passing referenceChanged=true also drops the measured graph cache, since that
				// data depends on the reference frame.
				ClearAllData(false, true);
			}
		}

		public bool ReferenceDataLocked
		{
			// True once any scene has computed data at the reference index. The scene ComputedData
			// lists are indexed by frame.
			get { return ReferenceFrameIndexOrNegative >= 0 && SceneStorages.Any(sceneStorage => sceneStorage.ComputedData[ReferenceFrameIndexOrNegative] != null); }
		}

		/// <summary>
		/// Flag to indicate whether this project is locked.
		/// </summary>
		public bool ProjectLocked
		{
			get
			{
				// The getter has a side effect. While reference data is computed it writes true
				// into the serialized flag, so the lock stays set after that data is gone. It goes
				// back to false only through UnlockProjectAndClearAllData.
				if (ReferenceDataLocked)
					_projectLocked = ReferenceDataLocked;

				return _projectLocked ?? false;
			}
		}

		public int EndFrameIndexOrNegative
		{
			get { return _endFrameIndexOrNegative; }
			set
			{
				if (value >= FrameStorage.Count)
					throw new ArgumentOutOfRangeException(
						"value", "The end frame index cannot be higher than the actual number of frames");
				_endFrameIndexOrNegative = value;
			}
		}

		public int? TimeSliceMark
		{
			get { return _timeSliceMark; }
			set
			{
				if (value >= FrameStorage.Count)
					throw new ArgumentOutOfRangeException(
						"value", "The time slice mark cannot be higher than the actual number of frames");
				_timeSliceMark = value;
			}
		}

		public int NumberOfDiscardedFrames { get; private set; }

		#endregion Properties

		#region Public IDisposable Members

		public void Dispose()
		{
			_frameStorage.Dispose();
			_sceneStorages.ForEach(item => item.Dispose());
			// The null-conditional covers an instance whose notifier was never created, such as a
			// deserialized one before SetValuesOnDeserialized.
			_notComputedDataNotifier?.Dispose();
		}
		#endregion IDisposable Members
		
		#region Public Methods

		public event EventHandler<FramesAddedEventArgs> FramesAdded;
		public event EventHandler<FramesEventArgs> ComputedDataSet;
		public event EventHandler<FramesEventArgs> PostProcessedDataSet;
		public event EventHandler<DataClearingEventArgs> DataClearing;
		public event EventHandler DataCleared;
		public event EventHandler DataReduced;
		
		/// <summary>
		/// The range is inclusive. For example, start 3 and end 5 give Take(3), which checks
		/// indices 3, 4 and 5. A range past the end just checks fewer entries, and end &lt; start
		/// checks nothing and returns false.
		/// </summary>
		public bool CheckRangeForComputedData(int start, int end)
		{
			return SceneStorages.Any(item => item.ComputedData.Skip(start).Take(end - start + 1).Any(data => data != null));
		}

		public bool CheckMomentForComputedData(int index)
		{
			// index must lie within each scene's ComputedData list, or the indexer throws.
			return SceneStorages.Any(item => item.ComputedData[index] != null);
		}
		
		/// <summary>
		/// Inclusive loop that stops at the first moment with a frame file on disk. Each index
		/// costs File.Exists checks.
		/// </summary>
		public bool CheckRangeForSavedFrames(int start, int end)
		{
			for (int i = start; i <= end; i++)
				if (CheckMomentForSavedFrames(i))
					return true;
			return false;
		}

		public bool CheckMomentForSavedFrames(int index)
		{
			IReadOnlyList<string> fullFramePaths = FrameStorage.GetFullFramePaths(index);
			// A null path list, or all paths null or missing, means nothing is saved for this
			// moment.
			return fullFramePaths != null && fullFramePaths.Any(item => item != null && File.Exists(item));
		}

		public bool CheckProjectFromOlderVersion()
		{
			Version executingProgramVersion = Assembly.GetExecutingAssembly().GetName().Version;
			// Build and revision are ignored. A file saved by 3.2 and opened by 3.4 counts as
			// older; one saved by 4.0 and opened by 3.x does not.
			return _programVersionMajor < executingProgramVersion.Major ||
				(_programVersionMajor == executingProgramVersion.Major && _programVersionMinor < executingProgramVersion.Minor);
		}

		public void SetAllComputedData(int index, IReadOnlyList<SceneComputedData> data, IReadOnlyList<CountedRef<CameraFrameData>> frames, bool isLive)
		{
			if (index < 0 || index >= FrameStorage.Count)
				throw new ArgumentOutOfRangeException("index");
			if (data == null)
				throw new ArgumentNullException("data");
			// data holds one entry per scene storage, in array order. A null entry leaves that
			// scene untouched.
			if (data.Count != _sceneStorages.Length)
				throw new ArgumentException("data");

			for (int i = 0; i < data.Count; i++)
			{
				if (data[i] != null)
					_sceneStorages[i].SetAllComputedData(index, data[i]);
			}

			// Raised only after every scene has stored its part, so handlers see the complete
			// moment.
			ComputedDataSet?.Invoke(this, new FramesEventArgs(index, frames));

			LiveTestParameters parameters = SettingsLocator.Instance.GetSettings<HiddenSettings>().LiveTestParameters;
			// In ContinueOnLimit mode, TryAddFrameStorageData stops growing the per-frame
			// structures after two frames, so later live frames reuse the last slot. Clearing that
			// slot after the event has been raised leaves it empty for the next frame.
			if (isLive && parameters.RunMode == LiveTestRunMode.ContinueOnLimit && index > 0)
				ClearLastData();
		}

		public void SetSceneComputedData(int index, IReadOnlyList<RealTrackedData> data)
		{
			if (index < 0 || index >= FrameStorage.Count)
				throw new ArgumentOutOfRangeException("index");
			if (data == null)
				throw new ArgumentNullException("data");
			if (data.Count != _sceneStorages.Length)
				throw new ArgumentException("data");

			for (int i = 0; i < data.Count; i++)
			{
				if (data[i] != null)
					_sceneStorages[i].SetSceneComputedData(index, data[i]);
			}

			// The frame list is disposed when the handlers return, so handlers must not keep these
			// references beyond the call.
			using (DisposableIList<CountedRef<CameraFrameData>> allFrameData = FrameStorage.GetFrameData(index))
				PostProcessedDataSet?.Invoke(this, new FramesEventArgs(index, allFrameData));
		}

		private void ClearLastData()
		{
			foreach (SceneStorage sceneStorage in _sceneStorages)
				sceneStorage.ClearLastData();

			lock (_graphDataLock)
			{
				// Needs non-empty lists: Count - 1 on an empty list is -1, and the indexer throws.
				_measuredGraphData[_measuredGraphData.Count - 1] = null;
				_externalGraphData[_externalGraphData.Count - 1] = null;
				_externalGraphDataBackstops[_externalGraphDataBackstops.Count - 1] = ExternalDataBackstopType.None;
				_mergedGraphData[_mergedGraphData.Count - 1] = null;
			}
		}

		/// <summary>
		/// Clears both the scene computed data and the measured data
		/// </summary>
		/// <param name="recomputationRunning">
		/// If true, the operation transition without time gap to the recomputation. In this case we don't have to
		/// arrange for streaming data.
		/// </param>
		public void ClearAllData(bool recomputationRunning, bool referenceChanged)
		{
			// ClearAllData and ClearSceneData pass false, while ReInitialize and both reduce
			// methods, which change the frame set, pass true.
			DataClearing?.Invoke(this, new DataClearingEventArgs(false));

			foreach (SceneStorage sceneStorage in _sceneStorages)
				sceneStorage.ClearAllData(recomputationRunning);

			// Measured graph data is computed against the reference frame, so only a reference
			// change requires it to be rebuilt. InvalidateMeasuredGraphData also clears the
			// external and merged caches.
			if (referenceChanged)
				InvalidateMeasuredGraphData();
			else
				InvalidateExternalGraphData();

			DataCleared?.Invoke(this, EventArgs.Empty);
		}

		public void ClearSceneData()
		{
			DataClearing?.Invoke(this, new DataClearingEventArgs(false));

			foreach (SceneStorage sceneStorage in _sceneStorages)
				sceneStorage.ClearSceneData();

			// The measured cache is kept; only the external and merged entries, which may derive
			// from scene data, are dropped.
			InvalidateExternalGraphData();

			DataCleared?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Clears all stored information and resets the internal structures to the starting point. This methods is called
		/// before the live test as also before importing from an existing file.
		/// </summary>
		public void ReInitialize(bool liveTestRunning = false)
		{
			DataClearing?.Invoke(this, new DataClearingEventArgs(true));

			// Returns the object to the state the empty constructor leaves: the lists are emptied
			// but not replaced, the indices are -1, and there is no mark.
			_frameStorage.ReInitialize();
			foreach (SceneStorage sceneStorage in _sceneStorages)
				sceneStorage.ClearStorage(liveTestRunning);

			lock (_graphDataLock)
			{
				_measuredGraphData.Clear();
				_externalGraphData.Clear();
				_externalGraphDataBackstops.Clear();
				_mergedGraphData.Clear();
			}

			_referenceFrameIndexOrNegative = EndFrameIndexOrNegative = -1;
			NumberOfDiscardedFrames = 0;
			// This goes through the setter. null >= Count evaluates to false for a nullable int,
			// so the check passes.
			TimeSliceMark = null;

			DataCleared?.Invoke(this, EventArgs.Empty);
		}

		public void ReduceData(IList<int> keptFrameIndices, bool deleteFrames)
		{
			DataClearing?.Invoke(this, new DataClearingEventArgs(true));

			// Frames, scene storages and all four graph lists receive the same kept indices, so
			// their entries stay aligned. The old reference, end and mark indices no longer refer
			// to the same frames, which is why they are reset below.
			_frameStorage.Reduce(keptFrameIndices, deleteFrames);
			foreach (SceneStorage sceneStorage in _sceneStorages)
				sceneStorage.ReduceStorage(keptFrameIndices);

			lock (_graphDataLock)
			{
				_measuredGraphData.Reduce(keptFrameIndices);
				_externalGraphData.Reduce(keptFrameIndices);
				_externalGraphDataBackstops.Reduce(keptFrameIndices);
				_mergedGraphData.Reduce(keptFrameIndices);
			}

			_referenceFrameIndexOrNegative = 0;
			EndFrameIndexOrNegative = _frameStorage.Count - 1;
			TimeSliceMark = null;

			// Raises DataReduced rather than DataCleared, although DataClearing was raised first.
			DataReduced?.Invoke(this, EventArgs.Empty);
		}

		public void ReduceAndClearData(IList<int> keptFrameIndices, bool deleteFrames)
		{
			DataClearing?.Invoke(this, new DataClearingEventArgs(true));

			// Unlike ReduceData, the scene storages and graph lists receive only the new frame
			// count, not the kept indices. For example, keeping 10 of 100 frames resizes each of
			// them to 10 entries.
			_frameStorage.Reduce(keptFrameIndices, deleteFrames);
			foreach (SceneStorage sceneStorage in _sceneStorages)
				sceneStorage.ReduceAndClearStorage(_frameStorage.Count);

			lock (_graphDataLock)
			{
				_measuredGraphData.ReduceAndClearData(_frameStorage.Count);
				_externalGraphData.ReduceAndClearData(_frameStorage.Count);
				_externalGraphDataBackstops.ReduceAndClearData(_frameStorage.Count);
				_mergedGraphData.ReduceAndClearData(_frameStorage.Count);
			}

			_referenceFrameIndexOrNegative = 0;
			EndFrameIndexOrNegative = _frameStorage.Count - 1;
			TimeSliceMark = null;

			DataReduced?.Invoke(this, EventArgs.Empty);
		}

		public GraphFrameData GetGraphData(int index, ExternalDataBackstopType externalDataBackstop = ExternalDataBackstopType.None)
		{
			lock (_graphDataLock)
			{
				// The whole merge runs under the lock. GetMeasuredGraphData and
				// GetExternalGraphData take the same lock again, which the Monitor-based lock
				// allows on one thread.
				if (index < 0 || index >= _mergedGraphData.Count)
					throw new ArgumentOutOfRangeException("index");
				
				// A cached entry is reused only if it exists and was built with a backstop at
				// least as high as the requested one. If it was built with backstop B, any request
				// at or below B reuses it. A clone is returned so callers cannot change the cache.
				if (_mergedGraphData[index] != null && _externalGraphDataBackstops[index] >= externalDataBackstop)
					return _mergedGraphData[index].Clone();

				GraphFrameData mergedGraphData = new GraphFrameData();

				// Merge order is all scenes, then measured data, then external data. The external
				// step also records the backstop for this index, which the cache check above
				// reads.
				foreach (ISceneStorage sceneStorage in SceneStorages)
					mergedGraphData.Merge(sceneStorage.GetGraphData(index));
				mergedGraphData.Merge(GetMeasuredGraphData(index));
				mergedGraphData.Merge(GetExternalGraphData(index, externalDataBackstop));

				_mergedGraphData[index] = mergedGraphData;
				return mergedGraphData.Clone();
			}
		}

		public GraphFrameData GetReferenceGraphData(ExternalDataBackstopType externalDataBackstop = ExternalDataBackstopType.None)
		{
			// Not cached: it is rebuilt from the scenes, the measured data and the providers on
			// every call.
			GraphFrameData mergedGraphData = new GraphFrameData();

			foreach (ISceneStorage sceneStorage in SceneStorages)
				mergedGraphData.Merge(sceneStorage.GetReferenceGraphData());
			mergedGraphData.Merge(GetReferenceMeasuredGraphData());
			mergedGraphData.Merge(GetReferenceExternalGraphData(externalDataBackstop));

			return mergedGraphData;
		}

		public ReferencePrimitiveBase[] GetReferencePrimitives()
		{
			// Only the first camera storage of each scene supplies the reference primitives, so
			// every scene must have at least one camera storage.
			return SceneStorages.SelectMany(sceneStorage => sceneStorage.CameraStorages[0].ReferenceData.AllPrimitives).ToArray();
		}

		/// <remarks>
		/// This method is not fully 'idempotent' as the frames from 'cameraFrameData' are copied internally when called.
		/// </remarks>
		public void TryAddFrameStorageData(MeasuredData measuredData, CountedRef<CameraFrameData>[] cameraFrameData, bool batchFinished, bool saveOnly)
		{
			// The count before the add decides below whether the per-frame structures grow. If
			// TryAddFrameData returns false, nothing changes and no event is raised.
			int currentCount = _frameStorage.Count;
			if (!_frameStorage.TryAddFrameData(measuredData, cameraFrameData, saveOnly))
				return;

			LiveTestParameters parameters = SettingsLocator.Instance.GetSettings<HiddenSettings>().LiveTestParameters;
			// Growth rule: for example, in ContinueOnLimit mode the frames arriving at counts 0
			// and 1 grow the structures, and from the third frame on they do not, so the end index
			// stays on the last slot. In other modes, or when only saving, every accepted frame
			// grows them.
			if (currentCount < 2 || !(parameters.RunMode == LiveTestRunMode.ContinueOnLimit) || saveOnly)
			{
				foreach (SceneStorage sceneStorage in _sceneStorages)
					sceneStorage.AllocateSingleDataStorage();
				lock (_graphDataLock)
				{
					_measuredGraphData.Add(null);
					_externalGraphData.Add(null);
					_externalGraphDataBackstops.Add(ExternalDataBackstopType.None);
					_mergedGraphData.Add(null);
				}
				// Moves a -1 reference to frame 0 when the first frame arrives; an existing
				// reference is kept.
				_referenceFrameIndexOrNegative = Math.Max(0, _referenceFrameIndexOrNegative);
				EndFrameIndexOrNegative = _frameStorage.Count - 1;
			}

			if (saveOnly)
				return;

			// Incremented once for every accepted, not save-only frame while in ContinueOnLimit
			// mode.
			if (parameters.RunMode == LiveTestRunMode.ContinueOnLimit)
				NumberOfDiscardedFrames++;
			// When data is computed in the live loop, FramesAdded is raised directly. Otherwise a
			// copy of the frames is queued, because the caller keeps its own references. When the
			// queue is full, no notification is queued for this frame, although the frame is still
			// stored.
			if (parameters.DataComputed)
			{
				FramesAdded?.Invoke(this, new FramesAddedEventArgs(EndFrameIndexOrNegative, batchFinished, true));
			}
			else if (_notComputedDataNotifier.Count < _notComputedDataNotifier.Capacity)
			{
				FramesEventArgs args = new FramesEventArgs(EndFrameIndexOrNegative, cameraFrameData.CopyOrNull<CameraFrameData>());
				_notComputedDataNotifier.NotifyNonBlocking(args);
			}
		}

		public void InvalidateMeasuredGraphData()
		{
			lock (_graphDataLock)
			{
				// Merged entries contain the measured data, so clearing it must also clear the
				// external and merged caches. The nested lock is re-entrant.
				_measuredGraphData.ClearData();
				InvalidateExternalGraphData();
			}
		}

		public void InvalidateExternalGraphData()
		{
			lock (_graphDataLock)
			{
				// The merged cache is cleared with the external data because each merged entry
				// embeds it.
				_externalGraphData.ClearData();
				_externalGraphDataBackstops.ClearData();
				_mergedGraphData.ClearData();
			}
		}

		/// <summary>
		/// This is needed as live-streamed content must be stored in the project file so that metadata mapped entirely
		/// correctly to the frames. Storing and loading the metadata for many frames are very time consuming operations, therefore
		/// this method is typically called at the start of the live test so that the project file only store local
		/// information (like frame dimensions).
		/// </summary>
		public void StoreTemperatureRangeOfThermalCameras()
		{
			// Needs an opened camera set. The loop goes over scene i and camera j and copies each
			// thermal camera's shown temperatures into the mapped range, which
			// CreateSceneComputers later passes on. Cameras without thermal info, or that are not
			// IInfraCamera, are skipped.
			if (CameraSet == null)
				throw new InvalidOperationException("This method is only meaningful before a live test and this not a live test!");

			for (int i = 0; i < SceneStorages.Count; i++)
				for (int j = 0; j < SceneStorages[i].CameraStorages.Count; j++)
				{
					DeviceCameraInfo info = FrameStorage.GetCameraInfo(i, j);
					if (info.ThermalCameraInfo != null)
					{
						IInfraCamera thermalCam = CameraSet.PropertyCameras[i].Cameras[j] as IInfraCamera;
						if (thermalCam != null)
							info.ThermalCameraInfo.MappedTemperatureRange = thermalCam.ShownTemperatures;
					}
				}
		}

		public void WaitForNotifierToFinishAfterTest()
		{
			// Polls every 100 ms with no timeout, so the caller blocks until the background queue
			// is empty.
			while (_notComputedDataNotifier.Count > 0)
				Thread.Sleep(100);
		}
		
		internal ISceneDataComputer[] CreateSceneComputers(IReadOnlyList<CountedRef<CameraFrameData>> frames, int referenceFrameMomentIndex)
		{
			// One slot per scene storage. Scenes with an empty reference keep a null entry, so
			// callers must check for null.
			ISceneDataComputer[] computers = new ISceneDataComputer[_sceneStorages.Length];

			for (int sceneId = 0; sceneId < _sceneStorages.Length; sceneId++)
			{
				SceneStorage sceneStorage = _sceneStorages[sceneId];
				if (sceneStorage.ReferenceEmpty)
					continue;

				// frames is indexed by the global camera frame ids; GetCameraFrameIndices chooses
				// the ones belonging to this scene.
				CountedRef<CameraFrameData>[] sceneFrameData = FrameStorage.GetCameraFrameIndices(sceneId)
					.Select(frameId => frames[frameId]).ToArray();

				// Non-thermal cameras keep the default RangeD.
				RangeD[] temperatureRanges = new RangeD[sceneStorage.CameraStorages.Count];
				for (int i = 0; i < temperatureRanges.Length; i++)
				{
					DeviceCameraInfo info = FrameStorage.GetCameraInfo(sceneId, i);
					if (info?.ThermalCameraInfo != null)
						temperatureRanges[i] = info.ThermalCameraInfo.MappedTemperatureRange;
				}

				MeasuredData measuredData = FrameStorage.GetMeasuredData(referenceFrameMomentIndex);
				// A new filter is created per scene, so no two scenes share one filter instance.
				IPointFilter pointFilter = CreatePointFilter();

				computers[sceneId] = _sceneStorages[sceneId].CreateSceneComputer(sceneFrameData, temperatureRanges,
					measuredData, pointFilter, ProjectType == ProjectType.Measurement);
			}

			return computers;
		}

		internal ISceneDataPostProcessor[] CreateScenePostProcessors(int referenceFrameMomentIndex)
		{
			// Same pattern as CreateSceneComputers: null entries for scenes with an empty
			// reference, and a new filter for each scene.
			ISceneDataPostProcessor[] postProcessors = new ISceneDataPostProcessor[_sceneStorages.Length];

			for (int sceneId = 0; sceneId < _sceneStorages.Length; sceneId++)
			{
				if (_sceneStorages[sceneId].ReferenceEmpty)
					continue;

				MeasuredData measuredData = FrameStorage.GetMeasuredData(referenceFrameMomentIndex);
				IPointFilter pointFilter = CreatePointFilter();

				postProcessors[sceneId] = _sceneStorages[sceneId].CreateScenePostProcessor(measuredData,
					pointFilter, referenceFrameMomentIndex, ProjectType == ProjectType.Measurement);
			}

			return postProcessors;
		}

		internal void TryToCreateCameraSet(CameraLibrary cameraLibrary)
		{
			// Sync is replayed only when a camera set could be opened. Any exception from the
			// replay is swallowed, so ValidateDeviceCameraInfos still runs afterwards.
			_frameStorage.TryToCreateCameraSet(cameraLibrary);
			
			if (CameraSet != null)
			{
				try
				{
					if (CameraSet.SyncedCameras.PreservePhantomExternalSettings)
						Log.Info("Skipping stored Phantom camera synchronization replay because external PCC settings preservation is enabled.");
					else
						SetCameraSynchronization(_camSyncActive, _camSyncParameters ?? new CameraSyncParameters());
					_camSyncParameters = null; // Drop this external setting so that the master parameters are sourced from the system settings next time
				}
				catch (Exception) { }
				_frameStorage.ValidateDeviceCameraInfos();
			}
		}

		internal void SetCameraSynchronization(bool enableSync, CameraSyncParameters camSyncParams)
		{
			if (CameraSet == null)
				throw new NullReferenceException("CameraSet");

			CameraParameters cameraParams = SettingsLocator.Instance.GetSettings<SystemSettings>().CameraParameters;
			// The master camera is only changed for the MasterSlave mode, and only
			// in groups that contain the requested master.
			bool hasNewMaster = camSyncParams.Mode == CameraSyncMode.MasterSlave;

			foreach (IPropertyCameras paCameras in CameraSet.PropertyCameras)
			{
				bool containsMaster = paCameras.ContainsMasterCamera(camSyncParams.MasterCameraId);
				if (hasNewMaster && containsMaster)
					paCameras.ChangeMasterCameraInGroup(camSyncParams.MasterCameraId);
			}

			// Trigger parameters for master and slave come from the system settings, not from
			// camSyncParams.
			CameraSet.SyncedCameras.SetCameraSynchronization(enableSync, camSyncParams, cameraParams.MasterCameraTriggerParameters, cameraParams.SlaveCameraTriggerParameters);
		}

		internal void ChangeFilePaths(string newProjectFilePath, bool copyProjectNotes)
		{
			string oldNotesPath = FilePaths.NotesRtfFilePath;
			FilePaths = new ProjectFilePaths(newProjectFilePath);
			// The new directory structure is created before the notes are copied. File.Copy
			// without an overwrite flag throws if the target notes file already exists.
			FilePaths.RecreateDirectoryStructure(_frameStorage.NumberOfCameras);
			if (copyProjectNotes && File.Exists(oldNotesPath))
				File.Copy(oldNotesPath, FilePaths.NotesRtfFilePath);

			_frameStorage.ChangeFilePaths(FilePaths);
			// Each scene's paths are rebuilt from its position in the scene storage array.
			_sceneStorages.ForEach((item, id) => item.ChangeFilePaths(new SceneFilePaths(id, FilePaths)));
		}

		internal void SetExternalGraphDataProviders(params IExternalGraphDataProvider[] externalGraphDataProviders)
		{
			_externalGraphDataProviders = externalGraphDataProviders;
			// params also accepts null, which disables external data. Each provider refreshes its
			// source indices as soon as it is set.
			_externalGraphDataProviders?.ForEach(item => item.UpdateSourceGraphDataIndices());
		}

		/// <remarks>
		/// This method is called when the object has been deserialized.
		/// </remarks>
		internal void SetValuesOnDeserialized(string projectFilePath)
		{
			// Zero devices case needs to be treated separately from loading, as in this case there is no image deserialization from file,
			// which is the one initializing the reference and the end indcies.
			if (FrameStorage.Count == 0)
				_referenceFrameIndexOrNegative = EndFrameIndexOrNegative = -1;
			// Must run once after deserialization and before other use. The counters go to the id
			// service, the settings snapshots are registered, get RestoreLegacyItems, and are then
			// nulled; from then on ImportProjectSettings throws.
			UniqueIdService.Instance.ProjectIdProvider.SetUniqueIdTypeCounter(_uniqueIdCounters);
			_uniqueIdCounters = null;

			FilePaths = new ProjectFilePaths(projectFilePath);
			RegisterProjectSettings(_presentationSettings, _computationSettings, _hiddenSettings);
			_presentationSettings.RestoreLegacyItems();
			_computationSettings.RestoreLegacyItems();

			_presentationSettings = null;
			_computationSettings = null;
			_hiddenSettings = null;

			_frameStorage.ChangeFilePaths(FilePaths);
			// Each scene receives its paths, the camera AOIs, the frame count and the reference
			// index needed to rebuild its per-frame state.
			_sceneStorages.ForEach((item, id) => item.SetValuesOnDeserialized(new SceneFilePaths(id, FilePaths), GetSceneAois(id),
				_frameStorage.Count, ReferenceFrameIndexOrNegative));

			RegisterSceneStorageEvents();

			// Graph caches are recreated with one null slot per loaded frame, so every entry is
			// computed on first request.
			_measuredGraphData = new MeasuredGraphDataUnit[_frameStorage.Count][].ToList();
			_externalGraphData = new GraphDataUnitBase[_frameStorage.Count][].ToList();
			_externalGraphDataBackstops = new ExternalDataBackstopType[_frameStorage.Count].ToList();
			_mergedGraphData = new GraphFrameData[_frameStorage.Count].ToList();

			InitBackgroundNotifier();
		}
		
		private Rectangle[] GetSceneAois(int sceneIndex)
		{
			// Cameras without device info keep a default Rectangle.
			int cameraCount = SceneStorages[sceneIndex].CameraStorages.Count;
			Rectangle[] sceneAois = new Rectangle[cameraCount];
			for (int i = 0; i < cameraCount; i++)
			{
				DeviceCameraInfo cameraInfo = FrameStorage.GetCameraInfo(sceneIndex, i);
				if (cameraInfo != null)
					sceneAois[i] = cameraInfo.Aoi;
			}
			return sceneAois;
		}

		private IPointFilter CreatePointFilter()
		{
			// Only measurement projects filter points; every other project type gets the identity
			// filter.
			if (ProjectType != ProjectType.Measurement)
				return new PointIdentityFilter();

			PointFilteringParameters parameters = SettingsLocator.Instance.GetSettings<ComputationSettings>().PointFilteringParameters;
			switch (parameters.FilterType)
			{
				case FilterType.Disabled:
					return new PointIdentityFilter();
				case FilterType.Averaging:
					return new RollingPointFilter(parameters.FilteredTimeWindowSize, parameters.FilterOnlyValidSamples,
						new AveragingValueFilter(), RollingPointFilter.TargetTimeSource.WindowCenter);
				case FilterType.GaussianSmoothing:
					// The smoothing filter receives the window divided by 6.0; for example, a
					// window of 30 gives 5.0. Averaging and smoothing target the window center,
					// while the polynomial fits target the last measured time.
					return new RollingPointFilter(parameters.FilteredTimeWindowSize, parameters.FilterOnlyValidSamples,
						new GaussianSmoothingValueFilter(parameters.FilteredTimeWindowSize / 6.0), RollingPointFilter.TargetTimeSource.WindowCenter);
				case FilterType.BatchesAveraging:
					return new BatchesAveragingFilter(parameters.FilterOnlyValidSamples);
				case FilterType.LinearPolynomialFit:
					return new RollingPointFilter(parameters.FilteredTimeWindowSize, parameters.FilterOnlyValidSamples,
						new PolynomFittingValueFilter(1), RollingPointFilter.TargetTimeSource.LastMeasuredTime);
				case FilterType.QuadraticPolynomialFit:
					return new RollingPointFilter(parameters.FilteredTimeWindowSize, parameters.FilterOnlyValidSamples,
						new PolynomFittingValueFilter(2), RollingPointFilter.TargetTimeSource.LastMeasuredTime);
				case FilterType.CubicPolynomialFit:
					return new RollingPointFilter(parameters.FilteredTimeWindowSize, parameters.FilterOnlyValidSamples,
						new PolynomFittingValueFilter(3), RollingPointFilter.TargetTimeSource.LastMeasuredTime);
				default:
					// An unknown filter type throws rather than falling back to no filtering.
					throw new InvalidOperationException("FilterType");
			}
		}

		private MeasuredGraphDataUnit[] GetMeasuredGraphData(int index)
		{
			lock (_graphDataLock)
			{
				if (index < 0 || index >= _measuredGraphData.Count)
					throw new ArgumentOutOfRangeException("index");

				// Cached after the first computation; the cache is dropped by
				// InvalidateMeasuredGraphData.
				if (_measuredGraphData[index] != null)
					return _measuredGraphData[index];

				// Each frame's measured data is turned into graph data relative to the reference
				// frame's measured data.
				MeasuredData rawRefMeasuredData = _frameStorage.GetMeasuredData(ReferenceFrameIndexOrNegative);
				MeasuredGraphDataUnit[] graphData = _frameStorage.GetMeasuredData(index).GetGraphData(rawRefMeasuredData);
				_measuredGraphData[index] = graphData;
				return graphData;
			}
		}

		private MeasuredGraphDataUnit[] GetReferenceMeasuredGraphData()
		{
			// An empty project, or one without a reference, yields the empty graph data instead of
			// an index error.
			if (IsEmpty || ReferenceFrameIndexOrNegative < 0)
				return MeasuredData.GetEmptyGraphData();

			return GetMeasuredGraphData(ReferenceFrameIndexOrNegative);
		}

		private GraphDataUnitBase[] GetExternalGraphData(int index, ExternalDataBackstopType backstop)
		{
			lock (_graphDataLock)
			{
				if (index < 0 || index >= _externalGraphData.Count)
					throw new ArgumentOutOfRangeException("index");

				// Without providers, a new empty array is returned and nothing is cached.
				if (_externalGraphDataProviders == null)
					return new GraphDataUnitBase[0];
				if (_externalGraphData[index] != null && _externalGraphDataBackstops[index] >= backstop)
					return _externalGraphData[index];

				// Providers are queried in order up to, but not including, the first one whose
				// backstop type equals the requested one. With providers A, B, C and B's type
				// requested, only A contributes; if none matches, all contribute. The flag tells
				// each provider whether this index is the reference frame.
				GraphDataUnitBase[] graphData = _externalGraphDataProviders.TakeWhile(item => item.AssociatedBackstopType != backstop)
					.SelectMany(item => item.GetGraphData(index, index == ReferenceFrameIndexOrNegative)).ToArray();
				_externalGraphData[index] = graphData;
				_externalGraphDataBackstops[index] = backstop;
				return graphData;
			}
		}

		private GraphDataUnitBase[] GetReferenceExternalGraphData(ExternalDataBackstopType backstop)
		{
			if (_externalGraphDataProviders == null)
				return new GraphDataUnitBase[0];

			// Same provider selection as GetExternalGraphData, for the reference frame, without
			// caching.
			return _externalGraphDataProviders.TakeWhile(item => item.AssociatedBackstopType != backstop)
				.SelectMany(item => item.GetGraphData(ReferenceFrameIndexOrNegative, true)).ToArray();
		}

		private void RegisterSceneStorageEvents()
		{
			// Called on every creation path, since the handlers keep the graph caches and id
			// counters consistent with scene changes.
			foreach (SceneStorage storage in _sceneStorages)
			{
				storage.GraphDataChanged += SceneStorage_GraphDataChanged;
				storage.ReferencePrimitiveRemoved += SceneStorage_ReferencePrimitiveRemoved;
			}
		}

		private void SceneStorage_GraphDataChanged(object sender, EventArgs e)
		{
			// Providers refresh their source indices before the caches are dropped, so the next
			// GetGraphData rebuilds from current indices.
			_externalGraphDataProviders?.ForEach(item => item.UpdateSourceGraphDataIndices());
			InvalidateExternalGraphData();
		}

		private void SceneStorage_ReferencePrimitiveRemoved(object sender, ReferenceTrackedDataChangedEventArgs e)
		{
			if (e.Reason == DataChangeReason.Removed)
			{
				// When the last primitive of the removed type is gone, that type's id counter is
				// reset.
				if (GetReferencePrimitives().All(item => item.Type != e.PrimitiveType))
				{
					ProjectUniqueIdType type = ReferencePrimitiveBase.PrimitiveToUniqueIdTypeMap[e.PrimitiveType];
					UniqueIdService.Instance.ProjectIdProvider.ResetUniqueIdTypeCounter(type);
				}
				return;
			}

			// This is called when no data remains.
			if (e.Reason == DataChangeReason.UseExternalReferenceData)
			{
				ReferencePrimitiveBase[] primitives = GetReferencePrimitives();
				// Resets the counter of every type, except None, that has no remaining primitive
				// and appears in the id map.
				foreach (PrimitiveType type in Enum.GetValues(typeof(PrimitiveType)))
				{
					if (type != PrimitiveType.None && primitives.All(item => item.Type != type) &&
						ReferencePrimitiveBase.PrimitiveToUniqueIdTypeMap.ContainsKey(type))
					{
						ProjectUniqueIdType idType = ReferencePrimitiveBase.PrimitiveToUniqueIdTypeMap[type];
						UniqueIdService.Instance.ProjectIdProvider.ResetUniqueIdTypeCounter(idType);
					}
				}
			}
		}

		private void InitBackgroundNotifier()
		{
			// The action passed here disposes the frame copies queued by TryAddFrameStorageData.
			_notComputedDataNotifier = new BackgroundThreadQueuingNotifier<FramesEventArgs>(nameof(ProjectStorage), 1, 
				e => e.Frames.AsDisposableOrNull().Dispose());
			// Queued frames reach ComputedDataSet through BackgroundNotice, not from the call that
			// added them.
			_notComputedDataNotifier.BackgroundNotice += (s, e) => ComputedDataSet?.Invoke(this, e);
		}

		#region Serialization

		[OnSerializing]
		private void OnValuesSerializing(StreamingContext context)
		{
			// Snapshot taken right before saving: the program version, the current global
			// settings, the id counters, and (with an open camera set) the sync state and live
			// camera properties.
			Version executingProgramVersion = Assembly.GetExecutingAssembly().GetName().Version;
			_programVersionMajor = executingProgramVersion.Major;
			_programVersionMinor = executingProgramVersion.Minor;
			_programBuildNumber = executingProgramVersion.Build;
			_programRevisionNumber = executingProgramVersion.Revision;

			_presentationSettings = SettingsLocator.Instance.GetSettings<PresentationSettings>();
			_computationSettings = SettingsLocator.Instance.GetSettings<ComputationSettings>();
			_hiddenSettings = SettingsLocator.Instance.GetSettings<HiddenSettings>();
			_uniqueIdCounters = UniqueIdService.Instance.ProjectIdProvider.GetUniqueIdTypeCounter();

			// CameraSet can be null while creating a file from an import
			if (CameraSet != null)
			{
				_camSyncActive = CameraSet.SyncedCameras.IsSyncActive;
				_camSyncParameters = CameraSet.SyncedCameras.CurrentSyncParameters;
				
				// Create copies of mutable data that are stored in the very same DataMember instances - doing this allows having independent readouts between multiple saves.
				// It is also a practice that XMLs saved by MT contain snapshots of the devices rather than live-connected ones.
				try
				{
					// Thermal cameras take their own branch: fps from the camera and thermal
					// properties gated by the group's feature flags, then continue skips the
					// generic shutter and gain copy. Other cameras take fps, shutter, gain and
					// auto flags from the group object.
					for (int i = 0; i < SceneStorages.Count; i++)
					{
						IPropertyCameras paCameras = CameraSet.PropertyCameras[i];
						for (int j = 0; j < SceneStorages[i].CameraStorages.Count; j++)
						{
							DeviceCameraInfo info = FrameStorage.GetCameraInfo(i, j);
							IPropertyCameraWithAoi paCamera = paCameras.Cameras[j];
							info.Aoi = paCamera.Aoi;
							if (paCamera.SupportedFeaturesWhenOpen.HasFlag(CameraSupportedFeature.AutoFunctionAoi))
								info.AutoFunctionAoi = paCamera.AutoFunctionAoi;

							if (info.ThermalCameraInfo != null)
							{
								IInfraCamera thermalCamera = paCameras.Cameras[j] as IInfraCamera;
								if (thermalCamera != null)
								{
									info.RequestedFps = paCamera.Fps.Value;

									if (paCameras.SupportedFeaturesWhenOpen.HasFlag(CameraSupportedFeature.ShownTemperatures))
										info.ThermalCameraInfo.ShownTemperatures = thermalCamera.ShownTemperatures;
									if (paCameras.SupportedFeaturesWhenOpen.HasFlag(CameraSupportedFeature.LoadThermalCalibration))
										info.ThermalCameraInfo.CalibrationFilePath = thermalCamera.UsedCalibrationFilePath;
									if (paCameras.SupportedFeaturesWhenOpen.HasFlag(CameraSupportedFeature.AmbientTemperature))
										info.ThermalCameraInfo.AmbientTemperature = thermalCamera.AmbientTemperature;
									if (paCameras.SupportedFeaturesWhenOpen.HasFlag(CameraSupportedFeature.AirTemperature))
										info.ThermalCameraInfo.AtmosphereTemperature = thermalCamera.AtmosphereTemperature;
									if (paCameras.SupportedFeaturesWhenOpen.HasFlag(CameraSupportedFeature.Emissivity))
										info.ThermalCameraInfo.Emissivity = thermalCamera.Emissivity;
									if (paCameras.SupportedFeaturesWhenOpen.HasFlag(CameraSupportedFeature.Transmittance))
										info.ThermalCameraInfo.Transmittance = thermalCamera.Transmittance;
									if (paCameras.SupportedFeaturesWhenOpen.HasFlag(CameraSupportedFeature.Humidity))
										info.ThermalCameraInfo.Humidity = thermalCamera.Humidity;
									if (paCameras.SupportedFeaturesWhenOpen.HasFlag(CameraSupportedFeature.ObjectDistance))
										info.ThermalCameraInfo.ObjectDistance = thermalCamera.ObjectDistance;
									continue;
								}
							}

							info.RequestedFps = paCameras.Fps.Value;
							if (paCameras.SupportedFeaturesWhenOpen.HasFlag(CameraSupportedFeature.ShutterMs))
								info.ShutterMs = paCameras.ShutterMs.Value;
							if (paCameras.SupportedFeaturesWhenOpen.HasFlag(CameraSupportedFeature.GainIso))
								info.GainIso = paCameras.GainIso.Value;
							if (paCameras.SupportedFeaturesWhenOpen.HasFlag(CameraSupportedFeature.AutoShutter))
								info.AutoShutterEnabled = paCameras.AutoShutterEnabled;
							if (paCameras.SupportedFeaturesWhenOpen.HasFlag(CameraSupportedFeature.AutoGain))
								info.AutoGainEnabled = paCameras.AutoGainEnabled;
						}
					}
				}
				catch (Exception ex)
				{
					// A failure is only logged and the save goes on, so some camera infos may have
					// been updated and others not.
					Log.Error("Failed to retrieve camera info!", ex);
				}
			}
		}

		[OnDeserialized]
		private void OnValuesDeserialized(StreamingContext context)
		{
			// Files without these members get default settings and an empty counter map.
			if (_presentationSettings == null)
				_presentationSettings = new PresentationSettings();
			if (_computationSettings == null)
				_computationSettings = new ComputationSettings();
			if (_hiddenSettings == null)
				_hiddenSettings = new HiddenSettings();
			if (_uniqueIdCounters == null)
				_uniqueIdCounters = new Dictionary<ProjectUniqueIdType, int>();

			if (_legacyIsCalibrationProject)
			{
				ProjectType = ProjectType.ExtensometerCalibration;
				_legacyIsCalibrationProject = false;
			}

			// Update serialized projectType enums
			if (ProjectType.IsEnumObsolete())
				ProjectType = ProjectType.Measurement;

			// Goes over the entries by position from last to first and removes keys whose id type
			// is obsolete. Using positions avoids changing the dictionary while a foreach is
			// enumerating it.
			for (int i = _uniqueIdCounters.Count - 1; i >= 0; i--)
			{
				KeyValuePair<ProjectUniqueIdType, int> typeAndProgress = _uniqueIdCounters.ElementAt(i);
				if (typeAndProgress.Key.IsEnumObsolete())
					_uniqueIdCounters.Remove(typeAndProgress.Key);
			}

			// A file without the frame or scene storages cannot be used, so loading fails here.
			if (_frameStorage == null)
				throw new NullReferenceException("_frameStorage");
			if (_sceneStorages == null)
				throw new NullReferenceException("_sceneStorages");
			// The initializer did not run during deserialization, so the lock is created here.
			_graphDataLock = new object();
		}

		#endregion Serialization

		#endregion Public Methods

		#region Static Methods

		public void ImportProjectSettings()
		{
			// Needs the stored snapshots. They are null in a newly built project before any save,
			// and after SetValuesOnDeserialized.
			if (_presentationSettings == null || _computationSettings == null)
				throw new InvalidOperationException("The storage does not contain any settings to import!");
			SettingsLocator.Instance.GetSettings<PresentationSettings>().AssignFrom(_presentationSettings);
			SettingsLocator.Instance.GetSettings<ComputationSettings>().AssignFrom(_computationSettings);
			SettingsLocator.Instance.CommitChangesInSettings<PresentationSettings>();
			SettingsLocator.Instance.CommitChangesInSettings<ComputationSettings>();
		}

		private static void RegisterProjectSettings(PresentationSettings presentationSettings, ComputationSettings computationSettings,
			HiddenSettings hiddenSettings)
		{
			// Presentation and computation settings are registered with history; the hidden
			// settings without it.
			SettingsLocator.Instance.RegisterSettingsWithHistory(presentationSettings);
			SettingsLocator.Instance.RegisterSettingsWithHistory(computationSettings);
			SettingsLocator.Instance.RegisterSettings(hiddenSettings);
		}

		private static SceneStorage[] CreateSceneStoragesFromConfig(SceneGroupConfig[] groupConfigs, ProjectFilePaths filePaths, int dataLength)
		{
			List<SceneStorage> sceneStorages = new List<SceneStorage>();
			for (int i = 0; i < groupConfigs.Length; i++)
			{
				SceneFilePaths sceneFilePaths = new SceneFilePaths(i, filePaths);
				switch (groupConfigs[i].Type)
				{
					// Null configs produce no storage, so the array can be shorter than the
					// configs. The paths use the config index i.
					case SceneGroupConfigType.Null:
						break;
					case SceneGroupConfigType.Mono:
						// The flag is true when the single camera has no thermal info.
						// SingleOrDefault throws if a Mono config lists more than one camera info.
						sceneStorages.Add(new MonoSceneStorage(sceneFilePaths, dataLength,
							(groupConfigs[i].CameraInfos?.SingleOrDefault()?.ThermalCameraInfo == null)));
						break;
					case SceneGroupConfigType.Stereo:
						sceneStorages.Add(new StereoSceneStorage(sceneFilePaths, dataLength));
						break;
					case SceneGroupConfigType.StitchedMono:
						// Here the flag is true when the first camera info has thermal info.
						sceneStorages.Add(new StitchedMonoSceneStorage(sceneFilePaths, dataLength,
							groupConfigs[i].CameraCount,
							groupConfigs[i].CameraInfos?.FirstOrDefault()?.ThermalCameraInfo != null));
						break;
					case SceneGroupConfigType.StitchedStereo:
						sceneStorages.Add(new StitchedStereoSceneStorage(sceneFilePaths, dataLength, groupConfigs[i].CameraCount,
							groupConfigs[i].IsFullCircle));
						break;
					default:
						throw new ArgumentException("Specified group type is not supported.");
				}
			}

			return sceneStorages.ToArray();
		}
		#endregion Static Methods

		/// <summary>
		/// Sets the serialized flag, which is saved with the project.
		/// </summary>
		public void LockProject() => _projectLocked = true;

		public void UnlockProjectAndClearAllData()
		{
			// Clears the flag, then all computed data without touching the measured cache, since
			// the reference is unchanged. If reference data were still computed, the next
			// ProjectLocked read would set the flag again.
			_projectLocked = false;
			ClearAllData(false, false);
		}
	}
	#endregion ProjectStorage
}
