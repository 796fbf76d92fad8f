/*
 * Lets the user edit the real-world coordinates of a coordinate system's key points in a grid.
 * PopulateCoordinateData keeps the given key points and writes one row per pixel point: its tag,
 * its pixel X and Y as read-only cells, and its millimetre X and Y as editable cells.
 * GetCoordinateData rebuilds the millimetre points from the grid and copies every other field from
 * the kept key points. Because of that, GetCoordinateData must be called only after
 * PopulateCoordinateData.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Dialogs.Views;
using EvraRen.Presenter.Windows.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Properties;
using EvraRen.Utilities;

namespace EvraRen.UI.Dialogs
{
    /// <summary>
    /// Shows the key points of a coordinate system (image position and tag of each) and lets the user enter or
    /// change their real-world coordinates; an empty cell leaves a point without coordinates.
    /// </summary>
    public class EditCoordinatesDialog : Form, IEditCoordinatesView
    {
        /// <summary>
        /// These indices follow the order in which the columns are added below. Columns 0 to 2
        /// (tag, pixel X, pixel Y) are made read-only by the loop.
        /// </summary>
        private const int ColumnXMm = 3;
        private const int ColumnYMm = 4;
        private readonly DataGridView _grid;
        private CoordinateSystemKeypoints _keypoints;
        private ICursorManager _cursorManager;

        public EditCoordinatesDialog()
        {
            _grid = new DataGridView
            {
                Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
            };
            _grid.Columns.Add("tag", UiStrings.pointTagStr);
            _grid.Columns.Add("xPx", UiStrings.xPx);
            _grid.Columns.Add("yPx", UiStrings.yPx);
            _grid.Columns.Add("xMm", UiStrings.xMm);
            _grid.Columns.Add("yMm", UiStrings.yMm);
            for (int i = 0; i < ColumnXMm; i++)
                _grid.Columns[i].ReadOnly = true;
            // A non-blank millimetre cell must parse as a double in the current culture, or the
            // edit is cancelled and focus stays in the cell. For example, "12.5" passes, "abc" is
            // refused, and a blank cell passes and later means no coordinates.
            _grid.CellValidating += (s, e) =>
            {
                if (e.ColumnIndex >= ColumnXMm && !string.IsNullOrWhiteSpace(e.FormattedValue?.ToString()) &&
                    !double.TryParse(e.FormattedValue.ToString(), out _))
                    e.Cancel = true;
            };

            var okBtn = new Button { Text = UiStrings.okStr, DialogResult = DialogResult.OK };
            var cancelBtn = new Button { Text = UiStrings.cancelStr, DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Bottom, AutoSize = true };
            buttons.Controls.Add(cancelBtn);
            buttons.Controls.Add(okBtn);
            Controls.Add(_grid);
            Controls.Add(buttons);

            Text = UiStrings.editCoordinatesTitle;
            ClientSize = new Size(480, 320);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            AcceptButton = okBtn;
            CancelButton = cancelBtn;

            if (FormExtensions.IsInDesignMode()) return;
            ColorSetupFactory.SetFormColorSettings(this);
        }

        /// <summary>
        /// An invalid point gives an empty cell, so points without coordinates show blank rather
        /// than a number.
        /// </summary>
        private static string Format(DoublePoint point, bool x) => point.IsValid ? (x ? point.X : point.Y).ToStringInUi() : string.Empty;

        /// <summary>
        /// Returns null for an empty cell, a null value or text that does not parse.
        /// </summary>
        private double? ReadCell(int row, int column) =>
            double.TryParse(_grid.Rows[row].Cells[column].Value?.ToString(), out double value) ? value : (double?)null;

        #region IEditCoordinatesView Members

        public void PopulateCoordinateData(CoordinateSystemKeypoints data)
        {
            _keypoints = data;
            _grid.Rows.Clear();
            for (int i = 0; i < data.PointCoordinatesPx.Length; i++)
            {
                var px = data.PointCoordinatesPx[i];
                // The millimetre array may be shorter than the pixel array. Rows past its end show
                // blank millimetre cells.
                var mm = i < data.PointCoordinatesMm.Length ? data.PointCoordinatesMm[i] : DoublePoint.Invalid;
                // With no tags, or fewer tags than points, the row index stands in. For example,
                // the third row of an untagged set shows "2".
                _grid.Rows.Add(data.PointTags?.ElementAtOrDefault(i) ?? i.ToString(), Format(px, true), Format(px, false),
                               Format(mm, true), Format(mm, false));
            }
        }

        public CoordinateSystemKeypoints GetCoordinateData()
        {
            // Produces exactly one millimetre point per row, in row order. A row becomes a valid
            // point only if both cells parse, so X 10 with a blank Y gives an invalid point.
            var pointsMm = Enumerable.Range(0, _grid.Rows.Count).Select(row =>
            {
                double? x = ReadCell(row, ColumnXMm);
                double? y = ReadCell(row, ColumnYMm);
                return x.HasValue && y.HasValue ? new DoublePoint(x.Value, y.Value) : DoublePoint.Invalid;
            }).ToArray();

            // Only the millimetre points come from the grid. Pixel positions, tags, origin and
            // reference flags are taken unchanged from the data last populated.
            return new CoordinateSystemKeypoints
            {
                PointCoordinatesPx = _keypoints.PointCoordinatesPx,
                PointCoordinatesMm = pointsMm,
                PointTags = _keypoints.PointTags,
                OriginPosition = _keypoints.OriginPosition,
                AreReference = _keypoints.AreReference
            };
        }

        /// <summary>
        /// Returns OK or Cancel from the buttons, cast numerically onto EnhancedDialogResult.
        /// </summary>
        public EnhancedDialogResult ShowModal() => (EnhancedDialogResult)ShowDialog();

        #endregion

        #region IView Members

        /// <summary>
        /// Created on the first read and reused for every later one.
        /// </summary>
        public ICursorManager CursorManager => _cursorManager ??= new CursorManager(this);

        public WindowId Id { get; set; }

        public IUserInterfaceLink Link { get; set; }

        public bool VetoWindowClose { get; set; }

        public void Reinitialize(IPresenterFactory factory)
        {
        }

        public void ReleaseResources()
        {
        }

        /// <summary>
        /// Forwards to the Form's own Enabled, so disabling the view also blocks edits in the grid.
        /// </summary>
        bool IView.Enabled
        {
            get => Enabled;
            set => Enabled = value;
        }

        void IWindowView.Close() => Close();

        void IWindowView.Hide() => Hide();

        void IWindowView.Activate() => Activate();

        #endregion
    }
}
