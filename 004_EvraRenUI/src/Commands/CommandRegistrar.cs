using System;

namespace EvraRen.UI.Commands
{
    /// <summary>
    /// Registers a command with the <see cref="CommandController"/> for the lifetime of the registrar.
    /// </summary>
    public sealed class CommandRegistrar : IDisposable
    {
        private ICommand _command;

        public CommandRegistrar(ICommand command)
        {
            _command = command ?? throw new ArgumentNullException(nameof(command));
            CommandController.Register(_command);
        }

        public void Dispose()
        {
            if (_command != null)
            {
                CommandController.Unregister(_command);
                _command = null;
            }
        }
    }
}
