using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Presenter.Base;

namespace EvraRen.Presenter.Panels.Views;

/// <summary>
/// Computation settings sent to the view together so all related controls update in one pass.
/// </summary>
public struct ComputationParameters
{
    public PolygonInputMethod PolygonInputMethod;
    public int PolygonInputVertices;
    /// <summary>
    /// The step between frames used when tracking runs incrementally.
    /// </summary>
    public int IncrementalStep;
    public int VectorDensity;
    public double VectorMultiplier;
    /// <summary>
    /// Separate parameter sets for tracking in time, for stereo matching and for the width
    /// template.
    /// </summary>
    public BasicComputationParameters InTime;
    public BasicComputationParameters Stereo;
    public BasicComputationParameters Width;

    public bool DetachTemplate;
}

/// <summary>
/// View contract for the computation parameters panel.
/// </summary>
public interface IParametersPanelView : IPanelView
{
    void SetComputationParameters(ComputationParameters value);

    /// <summary>
    /// Quick enable/disable of    the particular controls (according to the present hardware supported features), without updating the controls content (used when test is running)
    /// </summary>
    /// <param name="testRunning"></param>
    /// <param name="referenceLocked"></param>
    void SetControlsEnabled(bool testRunning, bool referenceLocked);
}
