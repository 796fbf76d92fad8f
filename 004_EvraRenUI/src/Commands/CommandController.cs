using System.Collections.Generic;
using System.Linq;

namespace EvraRen.UI.Commands
{
    /// <summary>
    /// Runs the commands that are registered at the moment (see <see cref="CommandRegistrar"/>).
    /// </summary>
    public static class CommandController
    {
        private static readonly List<ICommand> Commands = new List<ICommand>();

        /// <summary>
        /// Runs the command registered last, or, with <paramref name="latestOnly"/> false, every registered command
        /// in the order of registration.
        /// </summary>
        public static void Invoke(bool latestOnly)
        {
            ICommand[] commands;
            lock (Commands)
            {
                commands = latestOnly ? Commands.Skip(Commands.Count - 1).ToArray() : Commands.ToArray();
            }

            foreach (var command in commands)
            {
                command.Execute();
            }
        }

        internal static void Register(ICommand command)
        {
            lock (Commands)
            {
                Commands.Add(command);
            }
        }

        internal static void Unregister(ICommand command)
        {
            lock (Commands)
            {
                Commands.Remove(command);
            }
        }
    }
}
