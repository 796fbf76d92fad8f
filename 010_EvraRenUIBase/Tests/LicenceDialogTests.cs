/*
 * Runs the licence request dialog and the trial dialog of an unlicensed start through scripted
 * user steps. Each test stores what it reads inside the steps in local variables, checks them
 * after ShowDialog returns and removes the files it made in a finally block.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using EvraRen.Domain.DataTypes;
using EvraRen.LicenseManager;
using EvraRen.UI.Base.Dialogs;
using EvraRen.UI.Base.Properties;
using EvraRen.Utilities;
using NUnit.Framework;

namespace EvraRen.UI.Base.Tests
{
    [TestFixture, Apartment(ApartmentState.STA)]
    public class LicenceDialogTests
    {
        /// <summary>
        /// Every test here starts with no current licence, and the trial test checks at its end
        /// that this is still so.
        /// </summary>
        [SetUp]
        public void SetUp()
        {
            // There is no licence key here, and no licence file for this version.
            Assert.That(RegistrationManager.Instance.CurrentLicense, Is.Null);
        }

        [Test]
        public void LicenseRequestDialog_RefusesAnEmptyMailAndWritesTheRequestFileForTheVendor()
        {
            var mapper = RegistrationManager.Instance.CurrentMapper;
            var paths = new AppFilePaths(mapper);
            // The folders are prepared before the request file path is read and the file is
            // touched.
            paths.PrepareFolders();
            string requestFile = paths.LicenseRequestFile;
            // Any request file already there is kept and written back in the finally block;
            // File.Delete does not throw when the file is missing.
            string kept = File.Exists(requestFile) ? File.ReadAllText(requestFile) : null;
            File.Delete(requestFile);
            // Starts true so that the check after the dialog fails if the second step never runs.
            bool writtenAfterEmptyMail = true;
            string contactShown = null;

            try
            {
                using (var dialog = new LicenseRequestDialog(RegistrationManager.Instance))
                using (var user = new UserAtTheScreen()
                    .Then<LicenseRequestDialog>(form =>
                    {
                        UserAtTheScreen.Find<TextBox>(form, "_customerName").Text = "Jane Doe";
                        UserAtTheScreen.Find<TextBox>(form, "_companyName").Text = "Doe & Sons";
                        UserAtTheScreen.Find<TextBox>(form, "_phoneCode").Text = "+420";
                        UserAtTheScreen.Find<TextBox>(form, "_phoneNumber").Text = "123456789";
                        UserAtTheScreen.Find<CheckBox>(form, "_agreeCheckBox").Checked = true;
                        contactShown = UserAtTheScreen.Find<TextBox>(form, "_contactEmail").Text;
                        // The mail field is still empty, so this click must be refused with a
                        // message and must write no file.
                        UserAtTheScreen.Find<Button>(form, "_requestByMail").PerformClick();
                    })
                    .Then<LicenseRequestDialog>(form =>
                    {
                        // Read before the mail is entered, which proves that the refused click
                        // wrote nothing.
                        writtenAfterEmptyMail = File.Exists(requestFile);
                        UserAtTheScreen.Find<TextBox>(form, "_mail").Text = "jane@doe.example";
                        UserAtTheScreen.Find<Button>(form, "_requestByMail").PerformClick();
                    })
                    .Then<LicenseRequestDialog>(form => form.Close()))
                {
                    dialog.ShowDialog();

                    Assert.That(user.Done, Is.True);
                    // Only the first message is checked, and only for its ending text.
                    Assert.That(user.Messages[0], Does.EndWith(UIBaseResources.licenseRequestNotCompletelyFilled));
                }

                Assert.That(writtenAfterEmptyMail, Is.False);
                Assert.That(contactShown, Is.EqualTo(mapper.LicenseRequestMailAddress));
                Assert.That(Path.GetFileName(requestFile), Is.EqualTo("license_request.mlr"));
                // The file must deserialize as a LicenseRequest that carries the values typed into
                // the form.
                var request = ObjectSerializer<LicenseRequest>.DeserializeFromFile(requestFile);
                Assert.That(request.CustomerInfo.CustomerName, Is.EqualTo("Jane Doe"));
                Assert.That(request.CustomerInfo.CompanyName, Is.EqualTo("Doe & Sons"));
                Assert.That(request.CustomerInfo.Email, Is.EqualTo("jane@doe.example"));
            }
            finally
            {
                File.Delete(requestFile);
                if (kept != null)
                {
                    File.WriteAllText(requestFile, kept);
                }
            }
        }

        [Test]
        public void SplashScreenTrialDialog_RefusesAFileThatIsNoLicenceAndKeepsContinueDisabled()
        {
            // A unique name in the temp folder with a .lic extension, holding plain text rather
            // than a licence.
            string notALicence = Path.Combine(Path.GetTempPath(), "UIBaseTests_" + Guid.NewGuid().ToString("N") + ".lic");
            File.WriteAllText(notALicence, "This is not a licence.");
            // Each flag starts at the value its assertion rejects, so a step that never runs fails
            // the test.
            bool continueEnabledAtStart = true, continueEnabledAfterFile = true, openAfterFile = false;

            try
            {
                using (var dialog = new SplashScreenTrialDialog(RegistrationManager.Instance, AppTypesEnum.AppType.EvraRen))
                using (var user = new UserAtTheScreen()
                    .Then<SplashScreenTrialDialog>(form =>
                    {
                        continueEnabledAtStart = UserAtTheScreen.Find<Button>(form, "_continue").Enabled;
                        // Opens the file choice that the next step answers with the temporary
                        // file.
                        UserAtTheScreen.Find<Button>(form, "_insertLicenseFile").PerformClick();
                    })
                    .ThenChooseFile(notALicence)
                    .Then<SplashScreenTrialDialog>(form =>
                    {
                        openAfterFile = form.Visible;
                        continueEnabledAfterFile = UserAtTheScreen.Find<Button>(form, "_continue").Enabled;
                        form.Close();
                    }))
                {
                    // Closing a modal form with Close while no result is set gives Cancel.
                    Assert.That(dialog.ShowDialog(), Is.EqualTo(DialogResult.Cancel));

                    Assert.That(user.Done, Is.True);
                    // Exactly one message, the corrupted-file warning; the dialog still stays open
                    // with Continue disabled.
                    Assert.That(user.Messages, Is.EqualTo(new[] { UIBaseResources.warningStr + ": " + UIBaseResources.curruptedLicenseFile }));
                }

                Assert.That(continueEnabledAtStart, Is.False);
                Assert.That(openAfterFile, Is.True);
                Assert.That(continueEnabledAfterFile, Is.False);
                // The rejected file did not become the current licence.
                Assert.That(RegistrationManager.Instance.CurrentLicense, Is.Null);
            }
            finally
            {
                File.Delete(notALicence);
            }
        }
    }
}
