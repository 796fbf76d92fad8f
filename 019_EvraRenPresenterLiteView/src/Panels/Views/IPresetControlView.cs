/*
 * Contract for a preset panel view: switching UI state, toggling controls while running, and
 * listing a folder's presets.
 */
namespace EvraRen.Presenter.LiteView.Panels.Views
{
    using EvraRen.Presenter.Base;
    using EvraRen.Presenter.Base.Services.UiStates;

    public interface IPresetControlView : IPanelView
    {
        void ChangeUiState(IUiState uiState);

        void EnableUiForRunningState(bool enabled);

        void ShowPresetsInFolder(string folderPath, string selectedPresetFilePath = null);
    }
}
