/*
 * Keeps at most one open project, held as a ProjectDomainServices instance, and drives its
 * lifecycle: create live, create from import, open, save, copy, export in examples format, and
 * close. A project file is a zip archive holding exactly one XML entry. Saving serializes the
 * storage to a temporary file and copies it into that entry, while opening extracts the entry to a
 * temporary file and builds services from it. The registered listener hears OnProjectOpened after
 * each open or create, and OnProjectClosing before close or copy. While long operations run,
 * progress events from the importer and frame storage are forwarded through
 * LongOperationProgressed.
 */
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.ProjectInfo;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Repository.Import;
using EvraRen.LicenseManager;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace EvraRen.Domain.Workflow
{
  public class DomainProjectManager : SingleDisposeThreadInstanceObject, IReadOnlyDomainProjectManager, IDomainProjectManager
  {
    /// <summary>
    /// Raised only while an importer or frame storage is temporarily subscribed during import, copy
    /// or export.
    /// </summary>
    public event EventHandler<IdentifiedProgressEventArgs>? LongOperationProgressed;

    private readonly object _thisLock = new object();
    private readonly IProjectDomainServicesFactory _projectServicesFactory;
    /// <summary>
    /// Holds a single listener; RegisterListener replaces any previous one, and passing null
    /// removes notifications.
    /// </summary>
    private IDomainProjectLifetimeEventListener? _listenerOrNull;

    internal DomainProjectManager(IProjectDomainServicesFactory projectServicesFactory) : base(ThreadAccessCheckerMode.AT_LEAST_ONE_CALLING_INSTANCE)
    {
      _projectServicesFactory = projectServicesFactory ?? throw new ArgumentNullException(nameof(projectServicesFactory));
    }

    /// <summary>
    /// Null means no project is open; every create and open method requires null, and CloseProject
    /// sets it back to null.
    /// </summary>
    private ProjectDomainServices? ProjectDomainServicesOrNull { get; set; }

    public void RegisterListener(IDomainProjectLifetimeEventListener? listenerOrNull)
    {
      _listenerOrNull = listenerOrNull;
    }

    public void CreateNewProject(string projectFilePath, PresentationSettings presentationSettings,
      ComputationSettings computationSettings, SceneSetup selectedCameras, ProjectType projectType)
    {
      lock (_thisLock)
      {
        if (ProjectDomainServicesOrNull != null)
        {
          throw new InvalidOperationException("Project must be closed before create a new project.");
        }

        ProjectDomainServicesOrNull = _projectServicesFactory.CreateLive(projectFilePath, presentationSettings,
          computationSettings, selectedCameras, projectType);
        // Saved immediately so the new project file exists on disk; under a DEMO license
        // SaveProject returns without writing.
        SaveProject();

        _listenerOrNull?.OnProjectOpened(ProjectDomainServicesOrNull);
        // Cameras start only after the listener has seen the opened project.
        ProjectDomainServicesOrNull.TestManager.StartAllCameras();
      }
    }

    public void CreateImportedProject(string projectFilePath, PresentationSettings presentationSettings,
      ComputationSettings computationSettings, SceneSetup selectedCameras, ITimestampProvider timestampProvider,
      bool copyImageFiles, bool importSensorDataIfAvailable)
    {
      lock (_thisLock)
      {
        if (timestampProvider == null)
          throw new ArgumentNullException(nameof(timestampProvider));
        if (ProjectDomainServicesOrNull != null)
        {
          throw new InvalidOperationException("Project must be closed before creating a new one from an import.");
        }

        // Id counters and the name register are reset only once no project is open, so a refused
        // import leaves the open project's ids and names as they were.
        UniqueIdService.Instance.ProjectIdProvider.ResetUniqueIdTypeCounter();
        UniqueNameRegister.Instance.Reset();

        var importer = new DataImporter(timestampProvider);
        importer.ProgressChanged += LongOperation_ProgressChanged;
        var newImportedProjectServices = _projectServicesFactory.CreateImported(projectFilePath, presentationSettings,
          computationSettings, selectedCameras, importer, importSensorDataIfAvailable);
        importer.ProgressChanged -= LongOperation_ProgressChanged;

        if (copyImageFiles)
        {
          // Images are copied before the services become the current project, so an exception here
          // leaves no project open.
          var frameStorage = newImportedProjectServices.ProjectStorage.FrameStorage;
          IReadOnlyList<IReadOnlyList<string>> allPaths = frameStorage.GetAllFullFramePaths();
          frameStorage.SavingProgressChanged += LongOperation_ProgressChanged;
          frameStorage.CopyImageFilesIntoProjectDir(allPaths);
          frameStorage.SavingProgressChanged -= LongOperation_ProgressChanged;
        }

        ProjectDomainServicesOrNull = newImportedProjectServices;
        SaveProject();
        // Unlike CreateNewProject and OpenProject, this path does not start cameras.
        _listenerOrNull?.OnProjectOpened(ProjectDomainServicesOrNull);
      }
    }

    public void OpenProject(string projectFilePath)
    {
      lock (_thisLock)
      {
        if (string.IsNullOrWhiteSpace(projectFilePath))
        {
          throw new ArgumentException("String 'projectFilePath' must not be null, empty or whitespace.", nameof(projectFilePath));
        }

        if (ProjectDomainServicesOrNull != null)
        {
          throw new InvalidOperationException("Current project must be closed before loading another project.");
        }

        // GetTempFileName creates an empty file; ExtractToFile is called with overwrite true so it
        // can replace it.
        var temporaryProjectFilePath = Path.GetTempFileName();
        using (var zipArchive = ZipFile.OpenRead(projectFilePath))
        {
          // Exactly one entry is accepted, matching the single XML entry written by SaveProject.
          if (zipArchive.Entries.Count != 1)
          {
            throw new IOException("Archive is invalid or corrupt!");
          }

          zipArchive.Entries[0].ExtractToFile(temporaryProjectFilePath, true);
        }

        // The temporary XML file is deleted right after this call, so the factory must finish
        // reading it here.
        ProjectDomainServicesOrNull = _projectServicesFactory.CreateFromFile(projectFilePath, temporaryProjectFilePath);
        File.Delete(temporaryProjectFilePath);

        _listenerOrNull?.OnProjectOpened(ProjectDomainServicesOrNull);

        LiveTestParameters liveTestParameters = SettingsLocator.Instance.GetSettings<HiddenSettings>().LiveTestParameters;
        // Cameras start when the storage is empty or frames are not saved; for example, a project
        // with recorded frames and FramesSaved true opens with cameras stopped.
        if (ProjectDomainServicesOrNull.ProjectStorage.IsEmpty || liveTestParameters.FramesSaved == false)
        {
          ProjectDomainServicesOrNull.TestManager.StartAllCameras();
        }
      }
    }

    /// <summary>
    /// Returns the saved project's file path, or null when no project is open; this method takes no
    /// lock itself.
    /// </summary>
    public string? SaveProjectIfAny()
    {
      if (ProjectDomainServicesOrNull == null)
      {
        return null;
      }

      SaveProject();
      return ProjectDomainServicesOrNull.ProjectStorage.FilePaths.ProjectFilePath;
    }

    private void SaveProject()
    {
      RegistrationManager registrationManager = RegistrationManager.Instance;

      // The DEMO check comes before the null check, so in demo mode this returns quietly even with
      // no project open.
      if (registrationManager.CurrentLicense.LicenseDesignation == LicenseDesignation.DEMO)
      {
        // in demo version, the project will be saved only after the activation 
        return;
      }
      if (ProjectDomainServicesOrNull == null)
      {
        throw new InvalidOperationException("Cannot save current project, none is opened.");
      }

      // save as compressed file
      string projectFilePath = ProjectDomainServicesOrNull.ProjectStorage.FilePaths.ProjectFilePath!;

      // save to temporary file
      string temporaryFilePath = Path.GetTempFileName();
      ObjectSerializer<ProjectStorage>.Serialize(temporaryFilePath, ProjectDomainServicesOrNull.ProjectStorage, false);

      // copy to the zip file
      using (FileStream fsZipFile = new FileStream(projectFilePath, FileMode.Create))
      {
        using (ZipArchive zipArchive = new ZipArchive(fsZipFile, ZipArchiveMode.Create))
        {
          // The entry takes the project file's name with an xml extension, for example "a.proj"
          // becomes "a.xml".
          string transformedEntryName = Path.ChangeExtension(Path.GetFileName(projectFilePath), "xml");
          ZipArchiveEntry zipEntry = zipArchive.CreateEntry(transformedEntryName);
          using (var sr = new StreamReader(temporaryFilePath))
          using (var sw = new StreamWriter(zipEntry.Open()))
          {
            string? line;
            // ReadLine drops line terminators and WriteLine appends Environment.NewLine, so line
            // endings in the entry follow the platform.
            while ((line = sr.ReadLine()) != null)
            {
              sw.WriteLine(line);
            }
          }
        }
      }

      // The temporary file is removed only after the zip streams are closed.
      File.Delete(temporaryFilePath);
    }

    public void CopyProject(ICopyProjectInfo projectInfo)
    {
      lock (_thisLock)
      {
        if (projectInfo == null)
        {
          throw new ArgumentNullException(nameof(projectInfo));
        }
        if (ProjectDomainServicesOrNull == null)
        {
          throw new InvalidOperationException("It is not possible to copy a non-existing project.");
        }

        // Cameras are stopped and the project is saved under its old path before anything changes,
        // so the original file keeps the latest state.
        ProjectDomainServicesOrNull.TestManager.StopAllCameras();
        SaveProject();
        _listenerOrNull?.OnProjectClosing(ProjectDomainServicesOrNull);

        // change project file path and possibly delete underlying computed measurement data
        ProjectDomainServices projectServicesToCopy = ProjectDomainServicesOrNull!;
        // The services are not disposed; the same instance is retargeted to the new path and
        // reinstated below.
        ProjectDomainServicesOrNull = null;

        ProjectStorage projectStorage = projectServicesToCopy.ProjectStorage;
        IFrameStorage frameStorage = projectStorage.FrameStorage;

        // Frame paths are captured before ChangeFilePaths and any data reduction, so FrameIndices
        // index the original frame list.
        IReadOnlyList<IReadOnlyList<string>> copyImageFullPaths = frameStorage.GetAllFullFramePaths();

        projectStorage.ChangeFilePaths(projectInfo.ProjectFilePath, copyProjectNotes: projectInfo.CopyNotes);

        // first remove unneeded buffered or saved frames
        if (projectInfo.CopyComputedData)
        {
          // When as many frames are selected as are stored, no reduction is done.
          if (projectInfo.FrameIndices.Count < projectStorage.FrameStorage.Count)
          {
            projectStorage.ReduceData(projectInfo.FrameIndices, false);
          }
        }
        else
        {
          if (projectInfo.FrameIndices != null)
          {
            // Without computed data, the selected frames are kept with their data cleared; with no
            // selection, the whole storage is reinitialized.
            projectStorage.ReduceAndClearData(projectInfo.FrameIndices, false);
          }
          else
          {
            projectStorage.ReInitialize(false);
          }
        }

        // then begin copying image files
        ProjectType projectType;
        if (projectInfo.CopyImages)
        {
          // Example: FrameIndices {0, 2} takes the captured path lists of frames 0 and 2.
          IReadOnlyList<string>[] copyImageSelectedRelativePaths =
            projectInfo.FrameIndices.Select(id => copyImageFullPaths[id]).ToArray();

          // A single null path list among the selected frames skips image copying entirely.
          bool beginCopying = copyImageSelectedRelativePaths.All(paths => paths != null);

          if (beginCopying)
          {
            frameStorage.SavingProgressChanged += LongOperation_ProgressChanged;
            frameStorage.CopyImageFilesIntoProjectDir(copyImageSelectedRelativePaths);
            frameStorage.SavingProgressChanged -= LongOperation_ProgressChanged;
          }
        }

        // clear BatchIds if necessary (do not clear before copying images, as full paths are used for copying)
        if (!projectInfo.PreserveBatchIds)
        {
          frameStorage.ClearAllBatchIds();
        }

        // The project type is chosen from the copy info alone: calibration or measurement.
        projectType = projectInfo.IsCalibrationProject ? ProjectType.ExtensometerCalibration : ProjectType.Measurement;

        // clear reference geometries if project types are different
        if (projectStorage.ProjectType != projectType)
        {
          // When the type changes, only the first camera storage of each scene loses its reference
          // data.
          projectStorage.SceneStorages.ForEach(item => item.CameraStorages.First().ReferenceData.RemoveEverything());
        }

        projectStorage.ProjectType = projectType;

        // do actual file writing
        ProjectDomainServicesOrNull = projectServicesToCopy;
        SaveProject();
        SaveCameraCalibrations();
        _listenerOrNull?.OnProjectOpened(ProjectDomainServicesOrNull);

        LiveTestParameters liveTestParameters = SettingsLocator.Instance.GetSettings<HiddenSettings>().LiveTestParameters;
        if (ProjectDomainServicesOrNull.ProjectStorage.IsEmpty || liveTestParameters.FramesSaved == false)
        {
          ProjectDomainServicesOrNull.TestManager.StartAllCameras();
        }
      }
    }

    /// <summary>
    /// Exports the open project to exportedProjectPath and then reopens the original file, so
    /// afterwards the original project, not the export, is open.
    /// </summary>
    public void CopyProjectInExamplesFormat(string exportedProjectPath, bool copyImages, string conversionExtension)
    {
      if (ProjectDomainServicesOrNull == null)
      {
        throw new InvalidOperationException("Export of project data from a non-existing project is not possible.");
      }

      ProjectDomainServicesOrNull.TestManager.StopAllCameras();
      string requestedProjectPath = ProjectDomainServicesOrNull.ProjectStorage.FilePaths.ProjectFilePath!;
      SaveProject();

      // then begin copying image files
      if (copyImages)
      {
        string relativeProjectDir = Path.GetDirectoryName(exportedProjectPath)!;
        // Images go into an image_data folder beside the exported project file.
        string completeProjectImageDir = Path.Combine(relativeProjectDir, "image_data");
        IFrameStorage frameStorage = ProjectDomainServicesOrNull.ProjectStorage.FrameStorage;

        frameStorage.SavingProgressChanged += LongOperation_ProgressChanged;
        frameStorage.CopyImageFilesIntoRemoteDir(completeProjectImageDir, relativeProjectDir, conversionExtension);
        frameStorage.SavingProgressChanged -= LongOperation_ProgressChanged;
      }
      else
      {
        // Without images the storage is reinitialized before the export is saved; the original was
        // already saved above and is reloaded at the end.
        ProjectDomainServicesOrNull.ProjectStorage.ReInitialize(false);
      }

      ProjectDomainServicesOrNull.ProjectStorage.ChangeFilePaths(exportedProjectPath, true);

      SaveProject();
      SaveCameraCalibrations();

      // close temporarily to update the underlying project services and open exported project
      CloseProject();

      // Reopening runs the full OpenProject sequence, including its camera start rule.
      OpenProject(requestedProjectPath);
    }

    /// <summary>
    /// Does nothing when no project is open, whereas CloseProject throws.
    /// </summary>
    public void CloseProjectIfAny()
    {
      lock (_thisLock)
      {
        if (ProjectDomainServicesOrNull == null)
        {
          return;
        }
        CloseProject();
      }
    }

    private void CloseProject()
    {
      lock (_thisLock)
      {
        if (ProjectDomainServicesOrNull == null)
        {
          throw new InvalidOperationException("Project already closed.");
        }

        // Close order: stop cameras, notify the listener while the services are still alive,
        // dispose them, clear the field, then reset id counters and the name register for the next
        // project.
        ProjectDomainServicesOrNull.TestManager.StopAllCameras();

        _listenerOrNull?.OnProjectClosing(ProjectDomainServicesOrNull);
        ProjectDomainServicesOrNull.Dispose();
        ProjectDomainServicesOrNull = null;

        UniqueIdService.Instance.ProjectIdProvider.ResetUniqueIdTypeCounter();
        UniqueNameRegister.Instance.Reset();
      }
    }

    /// <summary>
    /// Each camera index of every scene is offered to SaveCameraCalibrationIfAny, which decides per
    /// camera whether to write.
    /// </summary>
    private void SaveCameraCalibrations()
    {
      if (ProjectDomainServicesOrNull == null)
      {
        throw new InvalidOperationException("ProjectStorageOrNull cannot be null!");
      }

      foreach (var sceneStorage in ProjectDomainServicesOrNull.ProjectStorage.SceneStorages)
      {
        for (int i = 0; i < sceneStorage.CameraStorages.Count; i++)
        {
          sceneStorage.SaveCameraCalibrationIfAny(i);
        }
      }
    }

    private void LongOperation_ProgressChanged(object? sender, IdentifiedProgressEventArgs args)
    {
      LongOperationProgressed?.Invoke(sender, args);
    }

    /// <summary>
    /// Disposing with a project open runs the full close sequence, including listener notification.
    /// </summary>
    protected override void DisposeManagedResources()
    {
      if (ProjectDomainServicesOrNull != null)
      {
        CloseProject();
      }
    }
  }
}
