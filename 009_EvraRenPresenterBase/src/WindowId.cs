using System;
using System.ComponentModel;
using System.Linq;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.Repository;
using ProjectType = EvraRen.Domain.Repository.ProjectType;
using SceneGroupConfigType = EvraRen.Domain.DataTypes.SceneGroupConfigType;

namespace EvraRen.Presenter.Base
{
	/// <summary>
	/// This struct should be used as a window ID on presenter layer.
	/// <see cref="IWindowSharer"/> and <see cref="ISubWindowManagerFrontend"/> implementations should
	/// implement this interface in same way as <see cref="TestResultViewSharer"/> and
	/// <see cref="TestResultViewSubWindowManager"/>.
	/// </summary>
	[ImmutableObject(true)]
	public sealed class WindowId : IEquatable<WindowId>
	{
		/// <summary>
		/// SceneGroup not ID representation. Indicating ID was not set.
		/// </summary>
		public const int NoSceneGroupId = -1;

		/// <summary>
		/// Only intended for creating non-camera, non-scene windows like settings.
		/// </summary>
		public static WindowId CreateDefaultByType<TView>()
			=> new WindowId(typeof(TView),
				NoSceneGroupId,        // Default to no storage pointing.
				cameraCount: 0,        // Do not care about cameras for this function.
				isCameraOrSceneThermal: false, // Also something that can be ignored here.
				projectType: ProjectType.None,    // The most neutral, which means it won't match anything but general windows.
				sceneType: SceneGroupConfigType.Null,       // anything but not conflict
				sceneIndex: NoSceneGroupId);       // This must be specified to avoid conflict with windows.

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="viewType">type of view handling this type of data. (must be something like IComparisonView).</param>
		/// <param name="camStorageIndex">For grid windows specifies camera we pull data from. For Summary windows this must be "NoCameraStorageId" value</param>
		/// <param name="cameraCount">How many cameras are in current data set (can be ignored in case of query Id</param>
		/// <param name="isCameraOrSceneThermal">Determine way we fill frames from allFrames array (can be ignored in case of query Id)</param>
		/// <param name="projectType">Determines wether is this scene type for Common window part or ProjectType window part</param>
		/// <param name="sceneType">Determines scene to provide data from</param>
		/// <param name="sceneIndex">Type safe windows don't need this, but if type is same for both scene 1 and scene 2 this is used as identifier. (usually SceneIndex)</param>
		/// <exception cref="ApplicationException"></exception>
		public WindowId(Type viewType, int camStorageIndex, int cameraCount, bool isCameraOrSceneThermal, ProjectType projectType, SceneGroupConfigType sceneType, int sceneIndex)
		{
			// The view type must be an interface deriving from IWindowView, so two windows backed
			// by different concrete classes of the same view interface share one identity. A null
			// view type fails here with a NullReferenceException, not the ApplicationException.
			if (!viewType.IsInterface || !typeof(IWindowView).IsAssignableFrom(viewType))
			{
				throw new ApplicationException($"Specified view type must be an interface derived from {nameof(IWindowView)}."); // This is some developer code bug
			}

			// Only ViewType, CamStorageIndex and SceneGroupIndex take part in equality and
			// hashing. The other values are carried along but never change which window an ID
			// matches.
			ViewType = viewType;
			CamStorageIndex = camStorageIndex;
			CameraCount = cameraCount;
			IsCameraOrSceneThermal = isCameraOrSceneThermal;
			ProjectType = projectType;
			SceneType = sceneType;
			SceneGroupIndex = sceneIndex;
		}

		/// <summary>
		/// Type of view we're working with. (Should inherit from <see cref="IWindowView"/>)
		/// Mandatory!
		/// </summary>
		public Type ViewType { get; }

		/// <summary>
		/// This specifies index we pull camera data from.
		/// Must be set to <see cref="IWindowId.NoCameraStorageId"/> for summary windows.
		/// Mandatory!
		/// </summary>
		public int CamStorageIndex { get; }

		/// <summary>
		/// Cameras count.
		/// Can be Ignored in case of query ID (<see cref="Equals(WindowId)"/>) only
		/// </summary>
		public int CameraCount { get; }

		/// <summary>
		/// Camera or Scene frames are indexed a bit differently in <see cref="ShownFramesEventArgs.CreateCameraEvent"/>.
		/// Can be Ignored in case of query ID (<see cref="Equals(WindowId)"/>) only
		/// </summary>
		public bool IsCameraOrSceneThermal { get; }

		/// <summary>
		/// Do we contain "common" or "specific" scene group type?
		/// Mandatory!
		/// </summary>
		public ProjectType ProjectType { get; }

		/// <summary>
		/// Type safe scene type.
		/// Mandatory!
		/// </summary>
		public SceneGroupConfigType SceneType { get; }

		/// <summary>
		/// Equals to or higher than zero if windows need have differentiated ID's!
		/// Mandatory!!
		/// </summary>
		public int SceneGroupIndex { get; }

		/// <summary>
		/// Provides concrete name for the type.
		/// </summary>
		private string ConcreteTypeName
			=> ViewType.Name + string.Join
				("",
					ViewType.GetGenericArguments().Select(arg => arg.Name)
				);

		/// <summary>
		/// Checks if ID's are equal. Ignore ID's housekeeping only.
		/// </summary>
		public bool EqualsTotally(WindowId other)
			=> Equals(other) && CameraCount == other.CameraCount && IsCameraOrSceneThermal == other.IsCameraOrSceneThermal
			   && ProjectType == other.ProjectType && SceneType == other.SceneType;

		/// <summary>
		/// Checks if ID's equal (Maybe used in case of queries to mostly scene groups and cameras only)
		/// </summary>
		public bool Equals(WindowId other)
		{
			// Equality compares the type name plus generic argument names, not Type objects. For
			// example, IView<A> and IView<B> differ, while two same-named interfaces from
			// different namespaces compare equal.
			if (other is null)
			{
				return false;
			}

			// Equals skips CameraCount, IsCameraOrSceneThermal, ProjectType and SceneType, so a
			// query ID can leave them at any value. Use EqualsTotally when those must match too.
			if (ReferenceEquals(this, other))
			{
				return true;
			}

			// Type, camera storage index and scene group index match so returning true
			return ConcreteTypeName.Equals(other.ConcreteTypeName) && CamStorageIndex.Equals(other.CamStorageIndex)
				   && SceneGroupIndex.Equals(other.SceneGroupIndex);
		}

		/// <inheritdoc />
		public override bool Equals(object obj) => Equals(obj as WindowId);

		/// <inheritdoc />
		public override int GetHashCode()
		{
			// The hash must use exactly the fields compared in Equals. If a field were added here
			// but not there, or the reverse, dictionary lookups by query ID would break. Overflow
			// wraps because of unchecked.
			unchecked
			{
				int hash = 17;
				hash = hash * 23 + ConcreteTypeName.GetHashCode();
				hash = hash * 23 + CamStorageIndex.GetHashCode();
				hash = hash * 23 + SceneGroupIndex.GetHashCode();
				return hash;
			}
		}

		/// <inheritdoc />
		public static bool operator ==(WindowId a, WindowId b)
		{
			// Null on both sides counts as equal. Null on the left only is unequal. Otherwise this
			// defers to Equals, which returns false for a null right side.
			return a is null ? b is null : a.Equals(b);
		}

		/// <inheritdoc />
		public static bool operator !=(WindowId a, WindowId b) => !(a == b);

		/// <inheritdoc />
		public override string ToString()
			=> $"{ConcreteTypeName} Scene({SceneGroupIndex}/{SceneType}) CamIdx({CamStorageIndex})";
	}
}
