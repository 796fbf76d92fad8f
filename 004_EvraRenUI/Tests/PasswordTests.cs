/*
 * Sets a new password through the change-password dialog and stores the dialog's result as the
 * hashed password, with password requests on. It then tests the login form: a wrong password is
 * refused and the form stays open, and the stored one is accepted. Each User.At call is queued
 * before the modal call that shows its form, and it runs inside that form's loop.
 */
using System.Windows.Forms;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Dialogs.Views;
using EvraRen.UI.Windows;
using EvraRen.Utilities.DomainTools;
using NUnit.Framework;

namespace EvraRen.UI.Tests
{
    /// <summary>
    /// The password is changed in its dialog (as the main window's presenter asks for it and stores it), then
    /// the login form that the start shows when a password is set accepts that password only.
    /// </summary>
    public class PasswordTests : UiFixture
    {
        [Test]
        public void ChangedPassword_IsTheOneTheLoginFormAccepts()
        {
            var settings = SettingsLocator.Instance.GetSettings<SystemSettings>();
            using (var view = Windows.CreateWindow<IChangePasswordView>(WindowId.CreateDefaultByType<IChangePasswordView>()))
            {
                User.At<Form>(form =>
                {
                    User.Find<TextBox>(form, "_newPasswordTxt").Text = "secret";
                    User.Find<TextBox>(form, "_reNewPasswordTxt").Text = "secret";
                    User.Find<Button>(form, "_okBtn").PerformClick();
                });
                Assert.That(view.ShowModal(), Is.EqualTo(EnhancedDialogResult.Ok));
                // The dialog's ModalData goes into the settings as the hashed password before the
                // login form is created.
                settings.ApplicationParameters.HashedPassword = view.ModalData;
                settings.ApplicationParameters.RequestPassword = true;
            }

            bool wrongRefused = false;
            using (var login = new LoginForm())
            {
                User.At<LoginForm>(form =>
                {
                    User.Find<TextBox>(form, "_passwordTxt").Text = "wrong";
                    User.Find<Button>(form, "_okBtn").PerformClick();
                    // This is read between the two clicks. After the refusal the form must still
                    // be visible, so the second try lands on the same form.
                    wrongRefused = !form.PasswordValid && form.Visible;
                    User.Find<TextBox>(form, "_passwordTxt").Text = "secret";
                    User.Find<Button>(form, "_okBtn").PerformClick();
                });
                // This returns once the accepted password closes the form, or when User.At closes
                // it after an exception, which is recorded in User.Errors.
                login.ShowDialog();

                Assert.That(wrongRefused, Is.True);
                Assert.That(login.PasswordValid, Is.True);
            }
        }
    }
}
