/*
 * Stores two configurable presenter key codes and reports whether a pressed key matches either of
 * them. The display attributes link each key to localized setting names and descriptions.
 */
namespace EvraRen.Domain.DataTypes
{
    using EvraRen.Utilities;

    public class RemotePresenterParameters :MemberwiseEqualityAndClonableObject
    {
        /// <summary>
        /// Defaults are PageDown and F5; both slots may hold the same key.
        /// </summary>
        public RemotePresenterParameters()
        {
            this.ActivationKeyCode1 = PresenterKeyCode.PageDown;
            this.ActivationKeyCode2 = PresenterKeyCode.F5;
        }

        [LocalizedDisplayName(ResourceType.Settings, nameof(Properties.Settings.activationKeyCode1))]
        [LocalizedDescription(ResourceType.Settings, nameof(Properties.Settings.activationKeyCodeDesc))]
        public PresenterKeyCode ActivationKeyCode1 { get; set; }

        [LocalizedDisplayName(ResourceType.Settings, nameof(Properties.Settings.activationKeyCode2))]
        [LocalizedDescription(ResourceType.Settings, nameof(Properties.Settings.activationKeyCodeDesc))]
        public PresenterKeyCode ActivationKeyCode2 { get; set; }

        private static bool IsActivationKeyPressed(PresenterKeyCode actCode, PresenterKeyCode pressedcode)
        {
            return pressedcode == actCode;
        }

        public bool IsActivationKeyPressed(PresenterKeyCode code)
        {
            // A match on either slot counts, so one key can be changed without disabling the
            // other.
            return IsActivationKeyPressed(this.ActivationKeyCode1, code) || IsActivationKeyPressed(this.ActivationKeyCode2, code);
        }
    }
}
