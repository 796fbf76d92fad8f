/*
 * Outcomes of a probe import: success, or one of four failure reasons.
 */
namespace EvraRen.Presenter.Services;

public enum ImportProbesResult
{
    Success,
    LoadProjectFailed,
    BadProjectType,
    FramesMissing,
    ConfigurationDoesNotMatch,
}
