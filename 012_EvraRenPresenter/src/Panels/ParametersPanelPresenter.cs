/*
 * Shows and edits correlation, template-size, polygon-input and vector-display settings for a
 * panel tied to one scene. On window open it loads the computation and presentation settings,
 * subscribes to storage, settings and shown-frame events, and pushes a ComputationParameters
 * snapshot into the view; on close it unsubscribes the same handlers. Template-size setters write
 * into the scene's detached parameters when they exist and otherwise into the shared settings.
 * Every other setter writes the settings and commits them. The PropertyChanged and
 * DetachedParametersChanged handlers rebuild the view through RefreshComputationParametersInUi,
 * and control enabling follows test start and stop, project clearing and arriving camera frames.
 */
using System;
using System.Drawing;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Properties;
using EvraRen.Presenter.Services;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Presenter.Panels
{
  public class ParametersPanelPresenter
    : CameraSingleViewSceneProjectPresenter<IParametersPanelView>
  {
    /// <summary>
    /// Settings objects fetched once in OnWindowOpen; setters mutate them in place and then commit,
    /// and OnWindowClose uses the same references to unsubscribe.
    /// </summary>
    private ComputationSettings _computationSettings;
    private PresentationSettings _presentationSettings;
    /// <summary>
    /// Whether the in-time and stereo template sizes in settings were equal at the last refresh.
    /// While true, editing either size in settings mode also writes the other, so the two stay
    /// linked.
    /// </summary>
    private bool _syncSingleAndLrTemplate;

    protected ParametersPanelPresenter(EvraRenApplicationUiServices appServices, IParametersPanelView view)
      : base(appServices, view) { }

    /// <summary>
    /// Settings must be fetched before their PropertyChanged events are hooked, and
    /// RefreshComputationParametersInUi reads both fields, so it has to run after them. Controls
    /// start disabled, with the second flag taken from the project lock state.
    /// </summary>
    protected override void OnWindowOpen()
    {
      base.OnWindowOpen();
      _presentationSettings = SettingsLocator.Instance.GetSettings<PresentationSettings>();
      _computationSettings = SettingsLocator.Instance.GetSettings<ComputationSettings>();
      ProjectStorage.DataCleared += this.ProjectStorage_DataCleared;
      SceneStorage.DetachedParametersChanged += this.SceneStorage_DetachedParametersChanged;
      _presentationSettings.PropertyChanged += this.PresentationSettings_PropertyChanged;
      _computationSettings.PropertyChanged += this.ComputationSettings_PropertyChanged;
      ShownFramesManager.ShownFrames += this.ShownFramesManager_ShownFrames;
      RefreshComputationParametersInUi();
      View.SetControlsEnabled(false, ProjectStorage.ProjectLocked);
    }

    protected override void OnWindowClose()
    {
      // Removes exactly the handlers added in OnWindowOpen, using the same settings instances, so
      // a closed panel no longer refreshes its view.
      ProjectStorage.DataCleared -= this.ProjectStorage_DataCleared;
      SceneStorage.DetachedParametersChanged -= this.SceneStorage_DetachedParametersChanged;
      _presentationSettings.PropertyChanged -= this.PresentationSettings_PropertyChanged;
      _computationSettings.PropertyChanged -= this.ComputationSettings_PropertyChanged;
      ShownFramesManager.ShownFrames -= this.ShownFramesManager_ShownFrames;
      base.OnWindowClose();
    }

    /// <summary>
    /// Re-enables controls as soon as a test or recomputation is stopping, before the state change
    /// completes; all other states are ignored here.
    /// </summary>
    protected override void OnTestStateChanging(object sender, TestStateEventArgs e)
    {
      base.OnTestStateChanging(sender, e);
      switch (e.TestState)
      {
        case DomainTestState.TestStopped:
        case DomainTestState.RecomputeStopped:
          View.SetControlsEnabled(true, true);
          break;
      }
    }

    /// <summary>
    /// Once a test or recomputation has started, controls are disabled again, with the second flag
    /// following the project lock.
    /// </summary>
    protected override void OnTestStateChanged(object sender, TestStateEventArgs e)
    {
      base.OnTestStateChanged(sender, e);
      switch (e.TestState)
      {
        case DomainTestState.TestStarting:
        case DomainTestState.RecomputeStarting:
          View.SetControlsEnabled(false, ProjectStorage.ProjectLocked);
          break;
      }
    }

    /// <summary>
    /// Builds the whole view snapshot from current settings, then overlays detached template sizes
    /// when the scene has them.
    /// </summary>
    private void RefreshComputationParametersInUi()
    {
      // Copies only size, speed and transformation type from a CorrelationOptions into the view's
      // per-correlation record.
      BasicComputationParameters ToBasic(CorrelationOptions opt) => new BasicComputationParameters
      {
        TemplateHeight = opt.TemplateSizeHeight,
        TemplateWidth = opt.TemplateSizeWidth,
        CorrelationSpeed = opt.Speed,
        TransformationType = opt.Parameters
      };

      var parameters = new ComputationParameters
      {
        PolygonInputMethod = _computationSettings.FullFieldMeasurementParameters.PolygonInputMethod,
        PolygonInputVertices = _computationSettings.FullFieldMeasurementParameters.DiscreteCircleVertices,
        VectorDensity = _presentationSettings.PostProcessingParameters.VectorDensity,
        VectorMultiplier = _presentationSettings.PostProcessingParameters.VectorMultiplier
      };
      // Packs the incremental mode into one integer: Off gives 0, Manual gives the reset interval,
      // Auto gives -1. For example, Manual with 5 images between resets yields 5. This is the
      // inverse of SetCorrelationFrameInterval, and an unknown mode throws.
      var incremental = _computationSettings.CorrelationParameters.IncrementalCorrelationParameters;
      switch (incremental.Mode)
      {
        case IncrementalCorrelationMode.Off:
          parameters.IncrementalStep = 0;
          break;
        case IncrementalCorrelationMode.Manual:
          parameters.IncrementalStep = (int)incremental.ImagesBetweenReferenceImageResets;
          break;
        case IncrementalCorrelationMode.Auto:
          parameters.IncrementalStep = -1;
          break;
        default:
          throw new ArgumentOutOfRangeException();
      }

      parameters.InTime = ToBasic(_computationSettings.CorrelationParameters.CorrelationInTimeParameters);
      parameters.Stereo = ToBasic(_computationSettings.CorrelationParameters.CorrelationBetweenStereoCamerasParameters);
      parameters.Width = ToBasic(_computationSettings.WidthMeasurementParameters.WidthCorrelationParameters);
      // Computed from the settings values before any detached override, so detached sizes never
      // change the link. For example, in-time 31x31 with stereo 31x31 gives true, and 31x31 with
      // 41x41 gives false.
      _syncSingleAndLrTemplate = parameters.InTime.TemplateWidth == parameters.Stereo.TemplateWidth &&
                                 parameters.InTime.TemplateHeight == parameters.Stereo.TemplateHeight;

      // Only template sizes are overridden. Speed and transformation type still come from
      // settings, and DetachTemplate tells the view that detached mode is on.
      if (SceneStorage.DetachedParameters.HasValue)
      {
        parameters.InTime.TemplateWidth = SceneStorage.DetachedParameters.Value.TemplateSizeInTime.Width;
        parameters.InTime.TemplateHeight = SceneStorage.DetachedParameters.Value.TemplateSizeInTime.Height;
        parameters.Stereo.TemplateWidth = SceneStorage.DetachedParameters.Value.TemplateSizeStereo.Width;
        parameters.Stereo.TemplateHeight = SceneStorage.DetachedParameters.Value.TemplateSizeStereo.Height;
        parameters.Width.TemplateWidth = SceneStorage.DetachedParameters.Value.TemplateSizeWidth.Width;
        parameters.Width.TemplateHeight = SceneStorage.DetachedParameters.Value.TemplateSizeWidth.Height;
        parameters.DetachTemplate = true;
      }

      View.SetComputationParameters(parameters);
    }

    /// <summary>
    /// Detached parameters are a nullable value type, so the changed copy returned by
    /// ChangeTemplateSizeInTime must be assigned back. Settings are not touched in that case.
    /// </summary>
    public void SetSingleTemplateSize(Size value)
    {
      if (SceneStorage.DetachedParameters.HasValue)
      {
        SceneStorage.DetachedParameters = SceneStorage.DetachedParameters.Value.ChangeTemplateSizeInTime(value);
      }
      else
      {
        _computationSettings.CorrelationParameters.CorrelationInTimeParameters.TemplateSizeWidth = value.Width;
        _computationSettings.CorrelationParameters.CorrelationInTimeParameters.TemplateSizeHeight = value.Height;
        // Mirrors the size into the stereo options only when the two were equal at the last
        // refresh.
        if (_syncSingleAndLrTemplate)
        {
          _computationSettings.CorrelationParameters.CorrelationBetweenStereoCamerasParameters.TemplateSizeWidth = value.Width;
          _computationSettings.CorrelationParameters.CorrelationBetweenStereoCamerasParameters.TemplateSizeHeight = value.Height;
        }
        SettingsLocator.Instance.CommitChangesInSettings<ComputationSettings>();
      }
    }

    /// <summary>
    /// Mirror of SetSingleTemplateSize for the stereo size: in settings mode the in-time size
    /// follows it while the two are linked.
    /// </summary>
    public void SetLrTemplateSize(Size value)
    {
      if (SceneStorage.DetachedParameters.HasValue)
      {
        SceneStorage.DetachedParameters = SceneStorage.DetachedParameters.Value.ChangeTemplateSizeStereo(value);
      }
      else
      {
        _computationSettings.CorrelationParameters.CorrelationBetweenStereoCamerasParameters.TemplateSizeWidth = value.Width;
        _computationSettings.CorrelationParameters.CorrelationBetweenStereoCamerasParameters.TemplateSizeHeight = value.Height;
        if (_syncSingleAndLrTemplate)
        {
          _computationSettings.CorrelationParameters.CorrelationInTimeParameters.TemplateSizeWidth = value.Width;
          _computationSettings.CorrelationParameters.CorrelationInTimeParameters.TemplateSizeHeight = value.Height;
        }
        SettingsLocator.Instance.CommitChangesInSettings<ComputationSettings>();
      }
    }

    /// <summary>
    /// The width template has no linked partner, so only its own size is written.
    /// </summary>
    public void SetWidthTemplateSize(Size value)
    {
      if (SceneStorage.DetachedParameters.HasValue)
      {
        SceneStorage.DetachedParameters = SceneStorage.DetachedParameters.Value.ChangeTemplateSizeWidth(value);
      }
      else
      {
        _computationSettings.WidthMeasurementParameters.WidthCorrelationParameters.TemplateSizeWidth = value.Width;
        _computationSettings.WidthMeasurementParameters.WidthCorrelationParameters.TemplateSizeHeight = value.Height;
        SettingsLocator.Instance.CommitChangesInSettings<ComputationSettings>();
      }
    }

    /// <summary>
    /// True snapshots the three current correlation templates from settings into new detached
    /// parameters. False clears them, so later size edits go back to the shared settings.
    /// </summary>
    public void SetDetachTemplateParameters(bool value)
    {
      if (value == true)
        SceneStorage.DetachedParameters = (new DetachedSceneParameters(_computationSettings.CorrelationParameters.InTimeCameraCorrelationTemplate,
          _computationSettings.CorrelationParameters.BetweenStereoCorrelationTemplate,
          _computationSettings.WidthMeasurementParameters.WidthCorrelationTemplate));
      else
        SceneStorage.DetachedParameters = null;
    }

    public void SetPolygonInputMethod(PolygonInputMethod value)
    {
      _computationSettings.FullFieldMeasurementParameters.PolygonInputMethod = value;
      SettingsLocator.Instance.CommitChangesInSettings<ComputationSettings>();
    }

    public void SetPolygonInputVertices(int value)
    {
      _computationSettings.FullFieldMeasurementParameters.DiscreteCircleVertices = value;
      SettingsLocator.Instance.CommitChangesInSettings<ComputationSettings>();
    }

    public void SetVectorDensity(int value)
    {
      _presentationSettings.PostProcessingParameters.VectorDensity = value;
      SettingsLocator.Instance.CommitChangesInSettings<PresentationSettings>();
    }

    public void SetVectorMultiplier(float value)
    {
      _presentationSettings.PostProcessingParameters.VectorMultiplier = value;
      SettingsLocator.Instance.CommitChangesInSettings<PresentationSettings>();
    }

    /// <summary>
    /// Inverse of the encoding in RefreshComputationParametersInUi: a negative value selects Auto,
    /// a positive one Manual with that interval, and zero Off. For example, 10 gives Manual with 10
    /// images. Auto and Off leave the stored interval unchanged.
    /// </summary>
    public void SetCorrelationFrameInterval(int value)
    {
      var incremental = _computationSettings.CorrelationParameters.IncrementalCorrelationParameters;
      if (value < 0)
      {
        incremental.Mode = IncrementalCorrelationMode.Auto;
      }
      else if (value > 0)
      {
        incremental.Mode = IncrementalCorrelationMode.Manual;
        incremental.ImagesBetweenReferenceImageResets = (uint)value;
      }
      else
      {
        incremental.Mode = IncrementalCorrelationMode.Off;
      }
      SettingsLocator.Instance.CommitChangesInSettings<ComputationSettings>();
    }

    public void SetSingleCorrelationSpeed(CorrelationSpeed value)
    {
      _computationSettings.CorrelationParameters.CorrelationInTimeParameters.Speed = value;
      SettingsLocator.Instance.CommitChangesInSettings<ComputationSettings>();
    }

    public void SetLrCorrelationSpeed(CorrelationSpeed value)
    {
      _computationSettings.CorrelationParameters.CorrelationBetweenStereoCamerasParameters.Speed = value;
      SettingsLocator.Instance.CommitChangesInSettings<ComputationSettings>();
    }

    public void SetWidthCorrelationSpeed(CorrelationSpeed value)
    {
      _computationSettings.WidthMeasurementParameters.WidthCorrelationParameters.Speed = value;
      SettingsLocator.Instance.CommitChangesInSettings<ComputationSettings>();
    }

    public void SetSingleTransformType(CorrelatedParameters value)
    {
      _computationSettings.CorrelationParameters.CorrelationInTimeParameters.Parameters = value;
      SettingsLocator.Instance.CommitChangesInSettings<ComputationSettings>();
    }

    public void SetLrTransformType(CorrelatedParameters value)
    {
      _computationSettings.CorrelationParameters.CorrelationBetweenStereoCamerasParameters.Parameters = value;
      SettingsLocator.Instance.CommitChangesInSettings<ComputationSettings>();
    }

    public void SetWidthTransformType(CorrelatedParameters value)
    {
      _computationSettings.WidthMeasurementParameters.WidthCorrelationParameters.Parameters = value;
      SettingsLocator.Instance.CommitChangesInSettings<ComputationSettings>();
    }

    /// <summary>
    /// In settings mode this works on the live in-time options object, so the later size write
    /// changes settings directly. In detached mode it uses a clone carrying the detached size, so
    /// the shared settings are not altered by the search.
    /// </summary>
    public void FindOptimalTemplateSize()
    {
      CorrelationOptions correlationOptions = _computationSettings.CorrelationParameters.CorrelationInTimeParameters;
      if (SceneStorage.DetachedParameters.HasValue)
      {
        correlationOptions = (CorrelationOptions)correlationOptions.Clone();
        correlationOptions.TemplateSizeWidth = SceneStorage.DetachedParameters.Value.TemplateSizeInTime.Width;
        correlationOptions.TemplateSizeHeight = SceneStorage.DetachedParameters.Value.TemplateSizeInTime.Height;
      }
      int? optimalTemplateSize = FindOptimalTemplateSize(correlationOptions);
      // No result leaves both settings and detached parameters as they were.
      if (!optimalTemplateSize.HasValue)
        return;
      if (SceneStorage.DetachedParameters.HasValue)
      {
        // The optimum is applied as a square, for example 41 gives 41x41.
        SceneStorage.DetachedParameters = SceneStorage.DetachedParameters.Value.ChangeTemplateSizeInTime(new Size(optimalTemplateSize.Value, optimalTemplateSize.Value));
      }
      else
      {
        // Writes into the settings object itself because no clone was made in this branch; the
        // commit then publishes it.
        correlationOptions.TemplateSizeWidth = correlationOptions.TemplateSizeHeight = optimalTemplateSize.Value;
        SettingsLocator.Instance.CommitChangesInSettings<ComputationSettings>();
      }
    }

    /// <summary>
    /// Same flow as FindOptimalTemplateSize, but for the stereo correlation options and the stereo
    /// detached size.
    /// </summary>
    public void FindOptimalStereoTemplateSize()
    {
      CorrelationOptions correlationOptions = _computationSettings.CorrelationParameters.CorrelationBetweenStereoCamerasParameters;
      if (SceneStorage.DetachedParameters.HasValue)
      {
        correlationOptions = (CorrelationOptions)correlationOptions.Clone();
        correlationOptions.TemplateSizeWidth = SceneStorage.DetachedParameters.Value.TemplateSizeStereo.Width;
        correlationOptions.TemplateSizeHeight = SceneStorage.DetachedParameters.Value.TemplateSizeStereo.Height;
      }
      int? optimalTemplateSize = FindOptimalTemplateSize(correlationOptions);
      if (!optimalTemplateSize.HasValue)
        return;
      if (SceneStorage.DetachedParameters.HasValue)
      {
        SceneStorage.DetachedParameters = SceneStorage.DetachedParameters.Value.ChangeTemplateSizeStereo(new Size(optimalTemplateSize.Value, optimalTemplateSize.Value));
      }
      else
      {
        correlationOptions.TemplateSizeWidth = correlationOptions.TemplateSizeHeight = optimalTemplateSize.Value;
        SettingsLocator.Instance.CommitChangesInSettings<ComputationSettings>();
      }
    }

    /// <summary>
    /// Returns null without a message when reference frames cannot be shown. Otherwise it runs the
    /// search on camera 0's reference data and its currently shown frame, and reports an info
    /// message when no size is found.
    /// </summary>
    private int? FindOptimalTemplateSize(CorrelationOptions correlationOptions)
    {
      if (!ShowReferenceFramesIfPossible())
        return null;
      // The counted frame reference is disposed when the block ends, including on the early return
      // after reporting.
      using (CountedRef<Domain.Cameras.CameraFrameData> frameData = ShownFramesManager.GetShownFrame(SceneIndex, 0))
      {
        int? optimalTemplateSize = Domain.Misc.CorrelationTools.FindOptimalTemplateSize(SceneStorage.CameraStorages[0].ReferenceData, frameData.Value, correlationOptions);
        if (!optimalTemplateSize.HasValue)
          MessageReporter.ReportInfo(PresenterStrings.failedToFindOptimalTemplateSize, null);
        return optimalTemplateSize;
      }
    }

    /// <summary>
    /// Clearing during a live test or recomputation leaves controls alone, because the test-state
    /// handlers manage them then. Otherwise all controls are disabled.
    /// </summary>
    private void ProjectStorage_DataCleared(object sender, EventArgs e)
    {
      if (TestManager.LiveTestRunning || TestManager.RecomputationRunning)
        return;
      View.SetControlsEnabled(false, false);
    }

    /// <summary>
    /// Any change to detached parameters, including those made by the setters here, redraws the
    /// view.
    /// </summary>
    private void SceneStorage_DetachedParametersChanged(object sender, EventArgs e)
    {
      RefreshComputationParametersInUi();
    }

    /// <summary>
    /// Only post-processing changes affect the vector fields shown here; other presentation
    /// properties are ignored.
    /// </summary>
    private void PresentationSettings_PropertyChanged(object sender, PresentationSettingPropertyName args)
    {
      switch (args)
      {
        case PresentationSettingPropertyName.PostProcessingParameters:
          RefreshComputationParametersInUi();
          break;
      }
    }

    /// <summary>
    /// RoiCorrelationMode changes do not refresh the view; they only warn, through the restart
    /// warning string.
    /// </summary>
    private void ComputationSettings_PropertyChanged(object sender, ComputationSettingPropertyName args)
    {
      switch (args)
      {
        case ComputationSettingPropertyName.CorrelationParameters:
        case ComputationSettingPropertyName.WidthMeasurementParameters:
        case ComputationSettingPropertyName.FullFieldMeasurementParameters:
          RefreshComputationParametersInUi();
          break;
        case ComputationSettingPropertyName.RoiCorrelationMode:
          MessageReporter.ReportWarning(PresenterStrings.restartWarningStr, null);
          break;
      }
    }

    /// <summary>
    /// Only the arrival of camera frames disables controls; other shown-frame events are ignored.
    /// </summary>
    private void ShownFramesManager_ShownFrames(object sender, ShownFramesEventArgs e)
    {
      if (e.EventType == ShownFramesEventType.CameraFramesArrived)
        View.SetControlsEnabled(false, ProjectStorage.ProjectLocked);
    }
  }
}
