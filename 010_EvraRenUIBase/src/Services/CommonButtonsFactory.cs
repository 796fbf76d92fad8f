/*
 * Builds the message box description for a yes/no question. It uses the localized question caption
 * and a question icon, and passes the do-not-show-again text only when asked for, otherwise null.
 * Buttons are added in the order Yes, Yes to all, No and Never, and the two optional ones appear
 * only when their flags are set.
 */
using FontMercury.Sharp;
using EvraRen.Presenter.Base;
using EvraRen.UI.Base.Properties;
using EvraRen.UI.Controls;

namespace EvraRen.UI.Base.Services;

static class CommonButtonsFactory
{
    private static string? GetDoNotShowAgainLocalizedString(bool active)
    {
        if (!active)
        {
            return null;
        }

        return UIBaseResources.messageBoxDoNotShowAgain;
    }

    public static MessageBoxInfo<EnhancedDialogResult> CreateYesNoQuestion(string message,
        bool displayDoNotShowAgain = false, bool yesToAll = false, bool never = false)
    {
        var mbsi = new MessageBoxInfo<EnhancedDialogResult>(
            message, UIBaseResources.messageBoxQuestion, IconChar.QuestionCircle,
            GetDoNotShowAgainLocalizedString(displayDoNotShowAgain), false);

        // Yes takes Enter and No takes Esc; the optional Yes to all and Never buttons get no key
        // binding.
        mbsi.AddButton(UIBaseResources.messageBoxYes, EnhancedDialogResult.Yes, ActionButtonType.AcceptOnEnterDefault);

        if (yesToAll)
        {
            mbsi.AddButton(UIBaseResources.messageBoxYesToAll, EnhancedDialogResult.YesToAll, ActionButtonType.None);
        }

        mbsi.AddButton(UIBaseResources.messageBoxNo, EnhancedDialogResult.No, ActionButtonType.CancelOnEsc);

        if (never)
        {
            mbsi.AddButton(UIBaseResources.messageBoxNever, EnhancedDialogResult.Never, ActionButtonType.None);
        }

        return mbsi;
    }
}
