using System;
using System.Collections.Generic;
using System.Linq;

namespace EvraRen.Utilities.DomainTools
{
    /// <summary>
    /// Locator across the app which maps concrete <see cref="ISettings"/> with the specific settings pages.
    /// </summary>
    public sealed class SettingsLocator
    {
        /// <summary>
        /// Lazy singleton with no locking; the dictionaries are not thread-safe either.
        /// </summary>
        private static SettingsLocator _instance;

        /// <summary>
        /// Maps key id (type argument) to the current <see cref="ISettings"/>.
        /// </summary>
        /// <remarks>It is public as a bug fix to bypass current design which should be improved/fixed in the future.</remarks>
        public readonly IDictionary<Type, ISettings> _current = new Dictionary<Type, ISettings>();

        /// <summary>
        /// Maps key id (type argument) to the history <see cref="ISettings"/>.
        /// </summary>
        private readonly IDictionary<Type, ISettings> _history = new Dictionary<Type, ISettings>();

        private SettingsLocator()
        {
        }

        /// <summary>
        /// Singleton instance
        /// </summary>
        public static SettingsLocator Instance
        {
            // Concurrent first calls can each create an instance, and registrations made on a
            // discarded instance are lost.
            get { return _instance ?? (_instance = new SettingsLocator()); }
        }

        /// <summary>
        /// Gets the <see cref="ISettings"/> object of type <typeparamref name="T"/>.
        /// </summary>
        /// <typeparam name="T">The type of <see cref="ISettings"/> to get object for.</typeparam>
        /// <returns>The settings object of type <typeparamref name="T"/></returns>
        /// <exception cref="ApplicationException">Thrown when there is no such a type T registered.</exception>
        public T GetSettings<T>() where T : ISettings, new()
        {
            ISettings settings;
            // Lookup is by the exact generic T used to register, so settings registered under a
            // base or interface type are not found under the derived type.
            if (!_current.TryGetValue(typeof(T), out settings))
            {
                throw new ApplicationException("The requested settings are not registered.");
            }
            return (T)settings;
        }

        /// <summary>
        /// Registers <paramref name="settings"/> of type <typeparamref name="T"/> in the <see cref="SettingsLocator"/>.
        /// </summary>
        /// <typeparam name="T">The type of <see cref="ISettings"/> to register object for.</typeparam>
        /// <param name="settings">The settings object.</param>
        /// <exception cref="ArgumentNullException">Thrown when the <paramref name="settings"/> argument is null.</exception>
        public void RegisterSettings<T>(T settings) where T : ISettings
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }
            // This writes to Instance rather than this; they are the same object because the
            // constructor is private. An existing entry is replaced.
            Instance._current[typeof(T)] = settings;
        }

        /// <summary>
        /// Registers <paramref name="settings"/> of type <typeparamref name="T"/> in the <see cref="SettingsLocator"/>.
        /// </summary>
        /// <typeparam name="T">The type of <see cref="ISettings"/> to register object for.</typeparam>
        /// <param name="settings">The settings object.</param>
        /// <exception cref="ArgumentNullException">Thrown when the <paramref name="settings"/> argument is null.</exception>
        public void RegisterSettingsWithHistory<T>(T settings) where T : ISettingsWithHistory
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }
            _current[typeof(T)] = settings;
            // The history copy comes from Clone, so later edits to the current object show up as
            // differences when committing.
            _history[typeof(T)] = (ISettings)settings.Clone();
        }

        /// <summary>
        /// Commits changes in settings.
        /// </summary>
        /// <typeparam name="T">The type of <see cref="ISettingsWithHistory"/> registered in the <see cref="SettingsLocator"/>.</typeparam>
        /// <exception cref="ApplicationException">Thrown when the settings with history <typeparam name="T">T</typeparam> are not registered in the <see cref="SettingsLocator"/>.</exception>
        public void CommitChangesInSettings<T>() where T : ISettingsWithHistory
        {
            ISettings current;
            if (!_current.TryGetValue(typeof(T), out current))
            {
                throw new ApplicationException("The specified settings are not registered as settings with history.");
            }

            ISettings setting_history;
            if (!_history.TryGetValue(typeof(T), out setting_history))
            {
                throw new ApplicationException("The specified history settings are not registered as settings with history.");
            }

            var setting = (ISettingsWithHistory)current;
            // Compares the current settings with the last committed snapshot, then takes a fresh
            // snapshot so the next commit compares against this state.
            setting.CompareAndNotifyChanges(setting_history);
            _history[typeof(T)] = (ISettings)setting.Clone();
        }

        /// <summary>
        /// Preforms unregistration of <typeparamref name="T"/> from <see cref="SettingsLocator"/>.
        /// </summary>
        /// <typeparam name="T">Type to unregister from the Settings locator.</typeparam>
        public void UnregisterSettings<T>() where T : ISettings
        {
            // Only the current entry is removed; any history snapshot stays and will be reused if
            // the type is registered again.
            Instance._current.Remove(typeof(T));
        }
    }
}
