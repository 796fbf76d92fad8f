using System.Collections.Generic;
using FontMercury.Sharp;
using EvraRen.UI.Controls;

namespace EvraRen.UI.Base.Services
{
    /// <summary>
    /// What a <see cref="CustomMessageBox"/> shows: message, caption, icon, an optional "do not show again" check box and
    /// the buttons in display order, each with the result it returns.
    /// </summary>
    public sealed class MessageBoxInfo<TResult>
    {
        private readonly List<MessageBoxButtonInfo<TResult>> _buttons = new List<MessageBoxButtonInfo<TResult>>();

        /// <param name="doNotShowAgainText">Text of the check box; null shows no check box.</param>
        /// <param name="doNotShowAgainChecked">Initial state of the check box.</param>
        public MessageBoxInfo(string message, string caption, IconChar icon, string doNotShowAgainText, bool doNotShowAgainChecked)
        {
            Message = message;
            Caption = caption;
            Icon = icon;
            DoNotShowAgainText = doNotShowAgainText;
            DoNotShowAgainChecked = doNotShowAgainChecked;
        }

        public string Message { get; }

        public string Caption { get; }

        public IconChar Icon { get; }

        public string DoNotShowAgainText { get; }

        public bool DoNotShowAgainChecked { get; }

        public IReadOnlyList<MessageBoxButtonInfo<TResult>> Buttons => _buttons;

        /// <summary>
        /// Adds a button after the ones already added. AcceptOnEnterDefault answers Enter, CancelOnEsc answers Escape and
        /// closing the box.
        /// </summary>
        public void AddButton(string text, TResult result, ActionButtonType type)
        {
            _buttons.Add(new MessageBoxButtonInfo<TResult>(text, result, type));
        }
    }

    public sealed class MessageBoxButtonInfo<TResult>
    {
        public MessageBoxButtonInfo(string text, TResult result, ActionButtonType type)
        {
            Text = text;
            Result = result;
            Type = type;
        }

        public string Text { get; }

        public TResult Result { get; }

        public ActionButtonType Type { get; }
    }
}
