/*
 * Runs actions one after another in the background, each as a continuation of the previous task.
 * Every task returns a success flag that the next one receives. Finished tasks are pruned from the
 * front whenever the size is read, work is scheduled or a wait starts. The flag of the latest
 * pruned task blocks new scheduling until ResetStateVariables clears it. Exceptions from actions
 * are reported through TaskFailedAsync, raised on the worker thread.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace EvraRen.Utilities
{
    public class FailedEventArgs : EventArgs
    {
        public FailedEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }
    }

    public class LimitedQueueOfOptionalTasks
    {
        private readonly LinkedList<Task<bool>> _tasks;

        private bool _hasRemovedTasksBeenSuccessful;

        public LimitedQueueOfOptionalTasks(int maximumSize)
        {
            MaximumSize = maximumSize;
            _tasks = new LinkedList<Task<bool>>();

            ResetStateVariables();
        }

        private int MaximumSize { get; }

        public int Size
        {
            get
            {
                RemoveFinishedTasks();

                return _tasks.Count;
            }
        }

        public event EventHandler<FailedEventArgs> TaskFailedAsync;

        public void ResetStateVariables()
        {
            _hasRemovedTasksBeenSuccessful = true;
        }

        public bool TryCreateAndScheduleTask(Action action, bool priorityTask = false)
        {
            return TryCreateAndScheduleTask(hasPreviousSucceeded =>
            {
                // After a failure earlier in the chain, this action is skipped and the failure is
                // passed on.
                if (!hasPreviousSucceeded)
                {
                    return false;
                }

                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    TaskFailedAsync?.Invoke(this, new FailedEventArgs(ex));

                    return false;
                }

                return true;
            }, priorityTask);
        }

        public bool TryCreateAndScheduleTask(Action<bool> action, bool priorityTask = false)
        {
            return TryCreateAndScheduleTask(hasPreviousSucceeded =>
            {
                try
                {
                    action(hasPreviousSucceeded);
                }
                catch (Exception ex)
                {
                    TaskFailedAsync?.Invoke(this, new FailedEventArgs(ex));

                    return false;
                }

                // This overload always runs the action and lets it see the previous outcome. When
                // the action does not throw, that outcome is passed on unchanged.
                return hasPreviousSucceeded;
            }, priorityTask);
        }

        private bool TryCreateAndScheduleTask(Func<bool, bool> taskFunction, bool priorityTask)
        {
            RemoveFinishedTasks();

            // A priority task may take one slot beyond MaximumSize. With a maximum of 3, three
            // pending tasks block normal work but still admit one priority task.
            if (_tasks.Count >= (priorityTask ? MaximumSize + 1 : MaximumSize) || !_hasRemovedTasksBeenSuccessful)
            {
                return false;
            }

            // An empty list starts a fresh chain with success assumed. Otherwise the new task
            // waits for the newest pending one and receives its result.
            var newTask = _tasks.Count == 0 ? Task.Run(() => taskFunction(true))
                : _tasks.Last.Value.ContinueWith(task => taskFunction(task.Result));

            _tasks.AddLast(newTask);

            return true;
        }

        public void WaitOne()
        {
            RemoveFinishedTasks();

            if (_tasks.Count == 0)
            {
                return;
            }

            _tasks.First.Value.Wait();
        }

        public void Wait()
        {
            RemoveFinishedTasks();

            if (_tasks.Count == 0)
            {
                return;
            }

            // Because the tasks are chained, waiting for the last one waits for all pending ones.
            _tasks.Last.Value.Wait();
        }

        private void RemoveFinishedTasks()
        {
            while (_tasks.Count != 0 && _tasks.First.Value.IsCompleted)
            {
                _hasRemovedTasksBeenSuccessful = _tasks.First.Value.Result;

                _tasks.RemoveFirst();
            }
        }
    }
}
