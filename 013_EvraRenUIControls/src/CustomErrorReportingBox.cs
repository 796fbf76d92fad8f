using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using EvraRen.UI.Controls.Properties;

namespace EvraRen.UI.Controls
{
    /// <summary>
    /// Error window: the message, and for a fatal error the log of the session that failed, read from
    /// the log file from the last session start on, so that it can be copied into an error report.
    /// </summary>
    public class CustomErrorReportingBox : Form
    {
        private CustomErrorReportingBox(string header, string message, string details)
        {
            Text = header;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = true;
            TopMost = true;
            ClientSize = new Size(640, details == null ? 200 : 480);

            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 3, Padding = new Padding(9) };
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            var messageBox = new TextBox
            {
                Name = "_message",
                Text = message,
                Multiline = true,
                ReadOnly = true,
                BorderStyle = BorderStyle.None,
                ScrollBars = ScrollBars.Vertical,
                Dock = DockStyle.Fill
            };
            if (details == null)
            {
                layout.SetRowSpan(messageBox, 2);
                layout.Controls.Add(messageBox, 0, 0);
            }
            else
            {
                messageBox.Height = 90;
                layout.Controls.Add(messageBox, 0, 0);
                layout.Controls.Add(new TextBox
                {
                    Name = "_details",
                    Text = details,
                    Multiline = true,
                    ReadOnly = true,
                    WordWrap = false,
                    ScrollBars = ScrollBars.Both,
                    Font = new Font(FontFamily.GenericMonospace, 8.25F),
                    Dock = DockStyle.Fill
                }, 0, 1);
            }

            var okButton = new Button { Name = "_okButton", Text = "OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Right };
            layout.Controls.Add(okButton, 0, 2);
            AcceptButton = okButton;
            CancelButton = okButton;
            Controls.Add(layout);
        }

        /// <summary>
        /// Shows an error message and waits until it is closed.
        /// </summary>
        public static void ShowError(string header, string message)
        {
            using (var box = new CustomErrorReportingBox(header, message, null))
            {
                box.ShowDialog();
            }
        }

        /// <summary>
        /// Shows a fatal error with the log of the current session and waits until it is closed.
        /// </summary>
        public static void ShowFatal(string header, string message, string logFilePath, string sessionStartString)
        {
            using (var box = new CustomErrorReportingBox(header, message, ReadSessionLog(logFilePath, sessionStartString)))
            {
                box.ShowDialog();
            }
        }

        /// <summary>
        /// The log from the last line that starts a session on (the whole log when none is found), or
        /// a note that the log file could not be read.
        /// </summary>
        internal static string ReadSessionLog(string logFilePath, string sessionStartString)
        {
            string log;
            try
            {
                // The logger keeps the file open for writing, so it is read with write sharing.
                using (var stream = new FileStream(logFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                using (var reader = new StreamReader(stream))
                {
                    log = reader.ReadToEnd();
                }
            }
            catch (Exception)
            {
                return UiControlsStrings.unableToReadLogFileError + Environment.NewLine + logFilePath;
            }

            string sessionStart = (sessionStartString ?? string.Empty).Trim();
            int start = sessionStart.Length == 0 ? -1 : log.LastIndexOf(sessionStart, StringComparison.Ordinal);
            return start < 0 ? log : log.Substring(start);
        }
    }
}
