/*
 * Holds the settings chosen for a new project as read-only values, each set once from a matching
 * constructor argument.
 */
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Repository.Import;

namespace EvraRen.Presenter.Wizards.Views {
	public class NewProjectArgs {
		/// <summary>
		/// Arguments are stored as given without checks, so a null scene setup or timestamp
		/// provider reaches the properties unchanged.
		/// </summary>
		public NewProjectArgs(SceneSetup selectedConfigs, ProjectType projectType, 
						ITimestampProvider timestampSource, bool isLiveProject, bool copyImportedImages, bool importSensorDataIfAvailable) {
			SelectedCameraConfigs = selectedConfigs;
			ProjectType = projectType;
			TimestampSource = timestampSource;
			IsLiveProject = isLiveProject;
			CopyImportedImages = copyImportedImages;
			ImportSensorDataIfAvailable = importSensorDataIfAvailable;
		}

		public SceneSetup SelectedCameraConfigs { get; }
		public ProjectType ProjectType { get; }
		public ITimestampProvider TimestampSource { get; }
		public bool IsLiveProject { get; }
		public bool CopyImportedImages { get; }

		/// <summary>
		/// Fixed at construction like the other flags.
		/// </summary>
		public bool ImportSensorDataIfAvailable { get; }
	}
}
