namespace EvraRen.UI.Commands
{
    /// <summary>
    /// An action that a control hands to the <see cref="CommandController"/>.
    /// </summary>
    public interface ICommand
    {
        void Execute();
    }
}
