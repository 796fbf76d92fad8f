/*
 * Loads the project's notes into the view when a project opens and writes them back on request. If
 * the notes file exists, its RTF text is shown; if not, a fill-in template is shown instead. If
 * reading fails, the failure is logged, the user gets a warning and the view is not updated.
 * Editing is turned off when a test or recomputation starts and turned back on when it stops.
 * Saves run through a blocking reporter call, and write errors are caught and reported inside it.
 */
using System;
using System.IO;
using log4net;

using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Properties;
using EvraRen.Presenter.Services;


namespace EvraRen.Presenter.Panels
{
	public class ProjectNotesPresenter : MasterViewProjectLifetimeAwarePresenter<IProjectNotesView>
	{
		private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod()!.DeclaringType);

		protected ProjectNotesPresenter(EvraRenApplicationUiServices appServices, IProjectNotesView view) : base(appServices, view)
		{
		}


		//
		// Test lifetime
		//
		protected override void OnProjectOpened()
		{
			// The template is the default, and the flag passed to the view tells it whether real
			// notes or this template were loaded.
			var text = GetNotesTemplate();
			var isNotesLoaded = false;
			var isLoadSuccessful = true;
			try
			{
				// Load RTF Notes if any exist, otherwise keep the template.
				if (File.Exists(ProjectStorageOrNull.FilePaths.NotesRtfFilePath))
				{
					text = File.ReadAllText(ProjectStorageOrNull.FilePaths.NotesRtfFilePath);
					isNotesLoaded = true;
				}
			}
			catch (Exception e)
			{
				Log.Error(PresenterStrings.notesLoadFailedInfo, e);
				MessageReporter.ReportWarning(PresenterStrings.notesLoadFailedInfo, null);
				isLoadSuccessful = false;
			}

			// After a read error the view is not updated at all, so it keeps whatever notes it was
			// showing before.
			if(isLoadSuccessful)
				MasterView.SetProjectNotes(text, isNotesLoaded);
		}

		protected override void OnProjectClosing()
		{
		}

		protected override void OnTestStateChanging(object sender, TestStateEventArgs e)
		{
			base.OnTestStateChanging(sender, e);

			switch (e.TestState)
			{
				case DomainTestState.TestStarting:
				case DomainTestState.RecomputeStarting:
					MasterView.EnableUi(enableNotDisable: false);
					break;
			}
		}

		protected override void OnTestStateChanged(object sender, TestStateEventArgs e)
		{
			base.OnTestStateChanged(sender, e);

			switch (e.TestState)
			{
				case DomainTestState.TestStopped:
				case DomainTestState.RecomputeStopped:
					// Editing comes back after every stop, whatever the project's lock state.
					MasterView.EnableUi(true);
					break;
			}
		}


		public void UpdateProjectNotesFile(string notesRtf)
		{
			// Saving needs an open project, because the target path comes from the project's file
			// paths.
			if (!IsProjectOpen)
				throw new InvalidOperationException("Project is not open!");

			// The write runs inside the reporter's blocking call, and its own catch logs and
			// warns, so a failed write never reaches the caller as an exception.
			MessageReporter.RunBlockingWithReporting(UpdateNotesFile);

			// Inner function doing the writing.
			void UpdateNotesFile()
			{
				try
				{
					// WriteAllText replaces the whole file, or creates it when no notes file
					// exists yet.
					File.WriteAllText(ProjectStorageOrNull.FilePaths.NotesRtfFilePath, notesRtf);
				}
				catch (Exception e)
				{
					Log.Error(PresenterStrings.notesSaveFailedInfo, e);
					MessageReporter.ReportWarning(PresenterStrings.notesSaveFailedInfo, null);
				}
			}
		}


		//
		// Private methods
		//
		private string GetNotesTemplate()
		{
			// Each heading is followed by a line of underscores and a blank line; the last section
			// stops after its underscores, with no trailing newline.
			return PresenterStrings.notesInfo + Environment.NewLine + Environment.NewLine +
					PresenterStrings.notesTestName + Environment.NewLine + "__________" + Environment.NewLine + Environment.NewLine +
					PresenterStrings.notesRevision + Environment.NewLine + "__________" + Environment.NewLine + Environment.NewLine +
					PresenterStrings.notesCompany + Environment.NewLine + "__________" + Environment.NewLine + Environment.NewLine +
					PresenterStrings.notesOperator + Environment.NewLine + "__________" + Environment.NewLine + Environment.NewLine +
					PresenterStrings.notesSpecimen + Environment.NewLine + "__________" + Environment.NewLine + Environment.NewLine +
					PresenterStrings.notesMaterial + Environment.NewLine + "__________" + Environment.NewLine + Environment.NewLine +
					PresenterStrings.notesISOStandards + Environment.NewLine + "__________";
		}
	}
}
