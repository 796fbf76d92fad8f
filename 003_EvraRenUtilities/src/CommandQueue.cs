using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Input;

namespace EvraRen.Utilities
{
    /// <summary>
    /// Serializes actions posted to UI thread, so that they are done sequentially and safely,
    /// even if single action is not atomic (and can be divided by other action appeared
    /// in the middle).
    /// </summary>
    public class CommandQueue : SingleDisposeThreadObject
    {
        private readonly Queue<ICommand> _commands = new Queue<ICommand>();
        private readonly IHeartBeatProvider _beatProvider;
        /// <summary>
        /// Volatile so the heartbeat check outside the lock sees disposal set on another thread.
        /// </summary>
        private volatile bool _disposing;
        private readonly object _thisLock = new object();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="beatProvider">an <see cref="IHeartBeatProvider"/> that dictates time of executing queued commands</param>
        /// <param name="mode">corresponds to <paramref name="mode"/> of base constructor</param>
        public CommandQueue(IHeartBeatProvider beatProvider, ThreadAccessCheckerMode mode) : base(mode)
        {
            if (beatProvider == null)
            {
                throw new ArgumentNullException("beatProvider");
            }

            _beatProvider = beatProvider;

            _beatProvider.DomainHeartBeat += BeatProvider_DomainHeartBeat;
        }

        [Conditional("DEBUG")]
        internal void TurnThreadCheckOff()
        {
        }

        /// <summary>
        /// Adds a command to end of queue for later execution (on next heart-beat).
        /// </summary>
        /// <param name="command">command to enqueue</param>
        /// <exception cref="ArgumentNullException"><paramref name="command"/> was null</exception>
        public void Append(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException();
            }

            lock (_thisLock)
            {
                // Commands posted after disposal starts are silently dropped instead of being
                // queued.
                if (_disposing)
                {
                    return;
                }

                _commands.Enqueue(command);
            }
        }

        /// <summary>
        /// Attempts to add a command to end of queue for later execution (on next heart-beat).
        /// Returns false if lock is occupied by another thread.
        /// </summary>
        /// <param name="command">command to enqueue</param>
        /// <exception cref="ArgumentNullException"><paramref name="command"/> was null</exception>
        public bool TryAppend(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException();
            }

            // Never blocks; a caller that must not wait gets false while another thread holds the
            // lock.
            if (Monitor.TryEnter(_thisLock))
            {
                try
                {
                    if (_disposing)
                    {
                        return false;
                    }

                    _commands.Enqueue(command);

                    return true;
                }
                finally
                {
                    Monitor.Exit(_thisLock);
                }
            }

            return false;
        }

        private void BeatProvider_DomainHeartBeat(object sender, HeartBeatEventArgs e)
        {
            if (_disposing)
            {
                return;
            }

            ProcessAndDiscardCommands(true);
        }

        private void ProcessAndDiscardCommands(bool alsoProcessIfPossible)
        {
            // Commands are drained under the lock but executed outside it, so a command may append
            // new ones without deadlocking; those run on a later beat.
            var commandsToProcess = new List<ICommand>();
            lock (_thisLock)
            {
                while (_commands.Count > 0)
                {
                    commandsToProcess.Add(_commands.Dequeue());
                }
            }

            foreach (var command in commandsToProcess)
            {
                // A command whose CanExecute is false is still removed from the queue and never
                // retried.
                if (alsoProcessIfPossible && command.CanExecute(null))
                {
                    command.Execute(null);
                }
            }
        }

        protected override void DisposeManagedResources()
        {
            // Set first so appends and beats racing with disposal stop adding or running work.
            _disposing = true;

            _beatProvider.DomainHeartBeat -= BeatProvider_DomainHeartBeat;

            // Passing false discards pending commands without executing them.
            ProcessAndDiscardCommands(false);
        }
    }
}
