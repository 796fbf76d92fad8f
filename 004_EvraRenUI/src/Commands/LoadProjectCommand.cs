using EvraRen.UI.Windows;

namespace EvraRen.UI.Commands
{
    /// <summary>
    /// Switches the loaded camera calibration of a scene on or off (the scene window's calibration status button).
    /// </summary>
    public class LoadProjectCommand : ICommand
    {
        private readonly SceneForm _sceneForm;

        public LoadProjectCommand(SceneForm sceneForm)
        {
            _sceneForm = sceneForm;
        }

        public void Execute()
        {
            _sceneForm.ScenePresenter.ToggleCalibration();
        }
    }
}
