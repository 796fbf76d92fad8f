/*
 * Keeps the 2D coordinate-system planes of a mono scene, with one CoordinateSystem2D per camera in
 * each plane, and tracks which plane offset is selected. Setting CoordinateSystemSelectedPlane
 * picks the nearest stored plane. If the requested offset differs from it, the setter clones that
 * plane and rebuilds each camera's system from its CSV point pairs shifted by the remaining
 * distance. If any rebuild fails, it falls back to the nearest plane. Probe lengths on camera 0's
 * reference data are read before the switch and written back after it. After deserialization,
 * calibrations are reloaded per system and the lowest-offset plane is selected.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using JetBrains.Annotations;
using log4net;
using EvraRen.Domain.Calibrations;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Computation;
using EvraRen.Domain.Computation.Computers;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Utilities;

namespace EvraRen.Domain.Repository.Scenes
{
	[DataContract]
	public abstract class MonoSceneStorageBase : SceneStorage, IMonoStorage
	{
		/// <summary>
		/// Used only by SetValuesOnDeserialized, to warn about repaired calibrations and to log
		/// load or repair failures.
		/// </summary>
		private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Starts with a single plane at offset 0 and one coordinate system per camera, all built
		/// with the same shown flag. The selected offset and the current plane are set before
		/// UpdateMeasuringData runs.
		/// </summary>
		protected MonoSceneStorageBase(ISceneFilePaths filePaths, int dataLength, int numberOfCameras, bool coordinateSystemShown)
			: base(filePaths, dataLength, numberOfCameras)
		{
			// common for all cameras
			CoordinateSystemPlanes = new CoordinateSystem2DPlane[1];
			CoordinateSystemPlanes[0] = new CoordinateSystem2DPlane(0, numberOfCameras);
			for (var i = 0; i < numberOfCameras; i++)
			{
				// per camera
				CoordinateSystemPlanes[0].CoordinateSystems[i] = new CoordinateSystem2D(coordinateSystemShown);
			}

			_coordinateSystemSelectedPlane = 0;
			_currentCoordinateSystemsPlane = CoordinateSystemPlanes[0];
			UpdateMeasuringData();
		}

		/// <summary>
		/// Only the stored planes are data members. The selected offset and the current, possibly
		/// interpolated, plane are not serialized and are restored by
		/// RefreshSelectedCoordinateSystemsPlaneAfterDeserialization.
		/// </summary>
		[DataMember(Name = "CoordinateSystemPlanes")]
		public CoordinateSystem2DPlane[] CoordinateSystemPlanes { get; set; }

		public bool IsCoordinateSystemForSelectedPlaneIsInterpolated
		{
			// Compares doubles exactly, so an offset that matches a stored plane only
			// approximately still counts as interpolated.
			get => !CoordinateSystemPlanes.Any(e => e.PlaneOffset == CoordinateSystemSelectedPlane);
		}

		private double _coordinateSystemSelectedPlane;

		public double CoordinateSystemSelectedPlane
		{
			get => _coordinateSystemSelectedPlane;
			set
			{
				// Setting the current value again does nothing and raises no event.
				if (_coordinateSystemSelectedPlane == value)
				{
					return;
				}

				// Probe lengths come from camera 0, so at least one camera storage must exist.
				var refDataPx = CameraStorages[0].ReferenceData;
				refDataPx.SetComplexOperationInProgress(true);

				var lineProbesWidth = new Dictionary<int, double>();
				var polylineProbesWidth = new Dictionary<int, double>();
				var chainProbesWidth = new Dictionary<int, double>();
				try
				{
					// Each probe's Euclidean length is keyed by probe id, with 0.0 when the
					// reference graph data has no unit for it. A second unit for one name
					// (SingleOrDefault) or a repeated id (Add) throws into the catch below.
					// Entries added before the throw are still restored later.
					refDataPx.GetLineProbes().ForEach((line, id) =>
					{
						lineProbesWidth.Add(id, GetReferenceGraphData().GetPrimitiveGraphDataUnits(line.Name, GraphDataValueType.LengthEuclidean).SingleOrDefault()?.DataValue ?? 0.0);
					});

					refDataPx.GetPolylineProbes().ForEach((line, id) =>
					{
						polylineProbesWidth.Add(id, GetReferenceGraphData().GetPrimitiveGraphDataUnits(line.Name, GraphDataValueType.LengthEuclidean).SingleOrDefault()?.DataValue ?? 0.0);
					});

					refDataPx.GetChainProbes().ForEach((line, id) =>
					{
						chainProbesWidth.Add(id, GetReferenceGraphData().GetPrimitiveGraphDataUnits(line.Name, GraphDataValueType.LengthEuclidean).SingleOrDefault()?.DataValue ?? 0.0);
					});
				}
				catch (Exception)
				{
					// could not read all probes data. The transition will be for 0 by default.
				}

				// The flag is cleared before the plane switch and set again only around the length
				// restore below.
				refDataPx.SetComplexOperationInProgress(false);

				//Verify with list of computed CoordinateSystem2DPlane
				var diffList = CoordinateSystemPlanes.AsQueryable().Select(x => new { planeOffset = x.PlaneOffset, diff = Math.Abs(x.PlaneOffset - value) });
				// Picks the stored plane with the smallest absolute distance, taking the first one
				// on ties. Example: planes at 0 and 10 with value 4 give offset 0 and
				// selfDistanceToValue 4. With value -3, the distance is -3. With no planes, First
				// throws.
				var result = diffList.Where(x => x.diff == diffList.Min(y => y.diff)).First();
				var selfDistanceToValue = value - result.planeOffset;
				// Finds the first stored plane with that exact offset, the same one the
				// nearest-plane search matched.
				var index = CoordinateSystemPlanes.ToList().FindIndex(i => i.PlaneOffset == result.planeOffset);

				var oldPlane = _currentCoordinateSystemsPlane;

				if (result.planeOffset != value)
				{
					// The interpolated plane starts as a clone of the nearest stored plane. Its
					// coordinate systems are then rebuilt camera by camera.
					var interpolatedPlane = (CoordinateSystem2DPlane)CoordinateSystemPlanes[index].Clone();

					var planeAtSelectedConfigurationIsValide = true;
					for (var cameraIndex = 0; cameraIndex < interpolatedPlane.CoordinateSystems.Length; cameraIndex++)
					{
						var coordinateSystem = interpolatedPlane.CoordinateSystems[cameraIndex];

						var loader = new CoordinatePointsLoader2D();
						// Each camera reloads its own point pairs from the CSV file named by its
						// CsvCoordinateFileId.
						loader.LoadCsvFile(FilePaths.GetCoordinateDataCsvFilePath(coordinateSystem.CsvCoordinateFileId));

						var adjuster = new PerspectiveAdjuster
						{
							PointCoordinatesPx = loader.PointCoordinatesPx,
							PointCoordinatesMm = loader.PointCoordinatesMm,
						};

						// SetFromPointPairs runs first on the unshifted points and again on the
						// shifted points below. Validity is ANDed over both calls and all cameras,
						// so one false result discards the interpolation.
						planeAtSelectedConfigurationIsValide &= coordinateSystem.SetFromPointPairs(loader.PointCoordinatesPx, loader.PointCoordinatesMm, loader.OriginPosition);

						// Shifts the pixel points by the signed distance between the requested
						// offset and the nearest plane, using this camera's calibration.
						adjuster.OffsetPointsPx(coordinateSystem.CameraCalibration, selfDistanceToValue);

						loader.PointCoordinatesPx = adjuster.PointCoordinatesPx;

						planeAtSelectedConfigurationIsValide &= coordinateSystem.SetFromPointPairs(loader.PointCoordinatesPx, loader.PointCoordinatesMm, loader.OriginPosition);
					}

					// On failure, the selection snaps to the nearest stored plane, so the getter
					// can return a different value than the one that was set.
					if (planeAtSelectedConfigurationIsValide)
					{
						_coordinateSystemSelectedPlane = value;
						interpolatedPlane.PlaneOffset = value;
						_currentCoordinateSystemsPlane = interpolatedPlane;
					}
					else
					{
						_coordinateSystemSelectedPlane = result.planeOffset;
						_currentCoordinateSystemsPlane = CoordinateSystemPlanes[index];
					}
				}
				else
				{
					_coordinateSystemSelectedPlane = result.planeOffset;
					_currentCoordinateSystemsPlane = CoordinateSystemPlanes[index];
				}

				// Raised on every set that passes the equality check, even when the plane ends up
				// unchanged.
				CoordinateSystemSelectedPlaneChanged?.Invoke(this, new CoordinateSystemsSelectedPlaneChangedAttributes(oldPlane, _currentCoordinateSystemsPlane));

				refDataPx.SetComplexOperationInProgress(true);
				// Writes back the lengths captured before the switch. Line and polyline probes go
				// through LineProbeModifier, and chain probes get their original gauge length.
				lineProbesWidth.ForEach(item => { refDataPx.LineProbeModifier.SetLength(PrimitiveType.LineProbe, item.Key, item.Value); });
				polylineProbesWidth.ForEach(item => { refDataPx.LineProbeModifier.SetLength(PrimitiveType.PolylineProbe, item.Key, item.Value); });
				chainProbesWidth.ForEach(item => { refDataPx.ChainProbeModifier.SetOriginalGaugeLength(item.Key, item.Value); });
				refDataPx.SetComplexOperationInProgress(false);
			}
		}

		public event TypeSafePropertyChangedEventHandler<CoordinateSystemsSelectedPlaneChangedAttributes> CoordinateSystemSelectedPlaneChanged;

		/// <summary>
		/// This may be an interpolated clone that is not in CoordinateSystemPlanes, which is why
		/// the methods below update both.
		/// </summary>
		public CoordinateSystem2D[] CoordinateSystemsForSelectedPlane => _currentCoordinateSystemsPlane.CoordinateSystems;

		[NotNull]
		protected CoordinateSystem2DPlane _currentCoordinateSystemsPlane;

		/// <summary>
		/// Selects the plane with the smallest offset and raises the change event. Min throws when
		/// there are no planes.
		/// </summary>
		internal void RefreshSelectedCoordinateSystemsPlaneAfterDeserialization()
		{
			var minPlaneOffset = CoordinateSystemPlanes.Min(p => p.PlaneOffset);
			var index = CoordinateSystemPlanes.ToList().FindIndex(p => p.PlaneOffset == minPlaneOffset);

			var oldPlane = _currentCoordinateSystemsPlane;
			var newPlane = CoordinateSystemPlanes[index];

			_coordinateSystemSelectedPlane = minPlaneOffset;
			_currentCoordinateSystemsPlane = newPlane;

			CoordinateSystemSelectedPlaneChanged?.Invoke(this, new CoordinateSystemsSelectedPlaneChangedAttributes(oldPlane, newPlane));
		}

		#region ThermalCalibrationChanged event (to avoid version incompatibility, we have to create a dummy field replacing the previous one)

		/// <summary>
		/// Stored under the name ThermalCalibrationV2, and omitted from the output when null.
		/// </summary>
		[DataMember(Name = "ThermalCalibrationV2", EmitDefaultValue = false)]
		private ThermalCalibration _thermalCalibration;

		public ThermalCalibration ThermalCalibration
		{
			get => _thermalCalibration;
			// Raises ThermalCalibrationChanged on every assignment, even when the value is the
			// same.
			set
			{
				_thermalCalibration = value;
				ThermalCalibrationChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public event EventHandler ThermalCalibrationChanged;

		#endregion

		public override bool IsExtensometerCalibrationZAxisAllowed => false;

		/// <summary>
		/// AOIs are matched to cameras by index across every stored plane, and the check returns
		/// false at the first point set outside its AOI. The current plane's systems are not
		/// checked.
		/// </summary>
		public override bool IsCoordinateSystemInAoi(Rectangle[] aois)
		{
			if (aois.Length != CameraStorages.Count)
			{
				throw new InvalidOperationException("Number of AOIs must be the same as the number of cameras.");
			}
			for (var i = 0; i < CoordinateSystemPlanes.Length; i++)
			{
				for (var j = 0; j < aois.Length; j++)
				{
					if (!CoordinateSystemPlanes[i].CoordinateSystems[j].ArePointsInAoi(aois[j]))
					{
						return false;
					}
				}
			}

			return true;
		}

		public override void SetAoi(Rectangle[] aois)
		{
			if (aois.Length != CameraStorages.Count)
			{
				throw new InvalidOperationException("Number of AOIs must be the same as the number of cameras.");
			}

			// Stored planes and the current plane's systems are both updated because the current
			// one may be an interpolated clone.
			CoordinateSystemPlanes.ForEach(plane => plane.CoordinateSystems.ForEach((item, id) => item.SetAoi(aois[id])));
			CoordinateSystemsForSelectedPlane.ForEach((item, id) => item.SetAoi(aois[id]));
		}

		/// <summary>
		/// Only plane 0 is consulted. A single-camera plane saves without a camera index. Returns
		/// an empty string when no calibration is set.
		/// </summary>
		public override string SaveCameraCalibrationIfAny(int cameraIndex)
		{
			if (CoordinateSystemPlanes.Length == 0)
			{
				throw new InvalidOperationException();
			}
			if (cameraIndex >= CoordinateSystemPlanes[0].CoordinateSystems.Length)
				throw new ArgumentOutOfRangeException(nameof(cameraIndex));

			var coordinateSystem = CoordinateSystemPlanes[0].CoordinateSystems[cameraIndex];
			if (coordinateSystem.CameraCalibration != null)
			{
				return CoordinateSystemPlanes[0].CoordinateSystems.Length == 1
				? coordinateSystem.CameraCalibration.Save(FilePaths)
				: coordinateSystem.CameraCalibration.Save(FilePaths, cameraIndex);
			}

			return string.Empty;
		}

		protected override void UpdateLastShownFramesInternal(IReadOnlyList<CountedRef<CameraFrameData>> sceneFrames)
		{
			for (var i = 0; i < sceneFrames.Count; i++)
			{
				var frame = sceneFrames[i].GetValueOrNull();
				// Frame i goes to camera i, and a missing frame sets Size.Empty. sceneFrames must
				// not have more entries than there are cameras.
				CoordinateSystemPlanes.ForEach(plane => plane.CoordinateSystems[i].SetFrameResolution(frame != null ? new Size(frame.Width, frame.Height) : Size.Empty));
				CoordinateSystemsForSelectedPlane[i].SetFrameResolution(frame != null ? new Size(frame.Width, frame.Height) : Size.Empty);
			}
		}

		public override void ClearAllData(bool recomputationRunning)
		{
			// Hides the distortion map and the metrology tool on every system, including the
			// current plane's, before the base clear runs.
			CoordinateSystemPlanes.ForEach(plane => plane.CoordinateSystems.ForEach(item => item.DistortionsMapShown = false));
			CoordinateSystemPlanes.ForEach(plane => plane.CoordinateSystems.ForEach(item => item.MetrologyToolShown = false));
			CoordinateSystemsForSelectedPlane.ForEach(item => item.DistortionsMapShown = false);
			CoordinateSystemsForSelectedPlane.ForEach(item => item.MetrologyToolShown = false);

			base.ClearAllData(recomputationRunning);
		}

		public override void ClearStorage(bool liveTestRunning)
		{
			// Resets the same two display flags as ClearAllData before the base storage clear.
			CoordinateSystemPlanes.ForEach(plane => plane.CoordinateSystems.ForEach(item => item.DistortionsMapShown = false));
			CoordinateSystemPlanes.ForEach(plane => plane.CoordinateSystems.ForEach(item => item.MetrologyToolShown = false));
			CoordinateSystemsForSelectedPlane.ForEach(item => item.DistortionsMapShown = false);
			CoordinateSystemsForSelectedPlane.ForEach(item => item.MetrologyToolShown = false);

			base.ClearStorage(liveTestRunning);
		}

		internal override void SetValuesOnDeserialized(ISceneFilePaths filePaths, Rectangle[] aois, int dataCount, int referenceIndex)
		{
			CoordinateSystemPlanes.ForEach(plane =>
			{
				var coordinateSystems = plane.CoordinateSystems;
				for (var i = 0; i < coordinateSystems.Length; i++)
				{
					var coordinateSystem = coordinateSystems[i];
					MonoCameraCalibration calibration = null;

					// A file id of 0 or less means no calibration file, leaving calibration null
					// for the fallback below.
					if (coordinateSystem.XmlCalibrationFileId > 0)
					{
						try
						{
							// The constructor for 1 camera could be used too.
							calibration = coordinateSystems.Length == 1
								? new MonoCameraCalibration(coordinateSystem.XmlCalibrationFileId, filePaths)
								: new MonoCameraCalibration(coordinateSystem.XmlCalibrationFileId, filePaths, i);

							// LegacyCalibrationCorrected is set after the first plane is
							// processed, so detection and repair against the camera's AOI run only
							// for that first plane. A repaired calibration is saved back to its
							// XML path.
							if (!LegacyCalibrationCorrected && calibration.DetectAndRepairAoiCalibration(new[] { aois[i] }))
							{
								var path = coordinateSystems.Length == 1
									? filePaths.GetCameraCalibrationXmlFilePath(coordinateSystem.XmlCalibrationFileId)
									: filePaths.GetCameraCalibrationXmlFilePath(coordinateSystem.XmlCalibrationFileId, i);
								calibration.Save(path);

								Log.Warn($@"Invalid calibration detected at {path}. A correction was applied!");
							}
						}
						catch (Exception ex)
						{
							// If the constructor throws, calibration stays null. If only the
							// repair or save throws, the loaded calibration is kept.
							Log.Error("Failed to load or repair calibration!", ex);
						}
					}

					// Falls back to plane 0's calibration for this camera. For plane 0 itself,
					// this is the system's own existing calibration.
					if (calibration == null && CoordinateSystemPlanes[0].CoordinateSystems[i].CameraCalibration != null)
					{
						calibration = CoordinateSystemPlanes[0].CoordinateSystems[i].CameraCalibration;
					}

					coordinateSystem.SetValuesOnDeserialized(calibration, aois[i]);
				}

				LegacyCalibrationCorrected = true;
			});

			base.SetValuesOnDeserialized(filePaths, aois, dataCount, referenceIndex);

			// Runs after the base restore so that a plane is selected once all calibrations and
			// AOIs are in place.
			RefreshSelectedCoordinateSystemsPlaneAfterDeserialization();
		}

		/// <summary>
		/// Nulls every coordinate-system slot in the stored planes, then in the current plane's
		/// array.
		/// </summary>
		private void RemoveCoordinateSystemsIfAny()
		{
			CoordinateSystemPlanes.ForEach(plane =>
			{
				var coordinateSystems = plane.CoordinateSystems;

				for (var i = 0; i < coordinateSystems.Length; i++)
				{
					if (coordinateSystems[i] != null)
					{
						coordinateSystems[i] = null;
					}
				}
			});

			// Cleared separately because the current plane may be an interpolated clone outside
			// CoordinateSystemPlanes.
			for (var i = 0; i < CoordinateSystemsForSelectedPlane.Length; i++)
			{
				if (CoordinateSystemsForSelectedPlane[i] != null)
				{
					CoordinateSystemsForSelectedPlane[i] = null;
				}
			}
		}

		public override void Dispose()
		{
			// Coordinate systems are released before the base storage is disposed.
			RemoveCoordinateSystemsIfAny();

			base.Dispose();
		}
	}
}
