using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FontMercury.Sharp;

namespace EvraRen.UI.Controls
{
    /// <summary>
    /// Group of a side menu: a header button (<see cref="MainCheckBox"/>) with an icon and the group's
    /// text, and below it the <see cref="WorkingArea"/> that holds the group's panel. Clicking the
    /// header expands or collapses the group; a collapsed group is only as high as its header.
    /// </summary>
    public class CollapsibleGroupControl : UserControl
    {
        private bool _collapsed;
        private int _expandedHeight;

        public CollapsibleGroupControl()
        {
            WorkingArea = new Panel { Name = "WorkingArea", Dock = DockStyle.Fill };
            MainCheckBox = new IconCheckBox
            {
                Name = "MainCheckBox",
                Dock = DockStyle.Top,
                AutoSize = true,
                Checked = true,
                FlatStyle = FlatStyle.Flat,
                TextImageRelation = TextImageRelation.ImageBeforeText,
                IconSize = 24
            };
            MainCheckBox.FlatAppearance.BorderSize = 0;
            MainCheckBox.CheckedChanged += (s, e) => Collapsed = !MainCheckBox.Checked;
            // The header grows with its font (the theme's is set after the designer has collapsed the group).
            MainCheckBox.SizeChanged += (s, e) =>
            {
                if (_collapsed)
                {
                    Height = MainCheckBox.Height;
                }
            };

            Controls.Add(WorkingArea);
            Controls.Add(MainCheckBox);
            _expandedHeight = Height;
        }

        /// <summary>
        /// Header button; it is checked while the group is expanded.
        /// </summary>
        [Browsable(false)]
        public IconCheckBox MainCheckBox { get; }

        /// <summary>
        /// Panel below the header that holds the group's content.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Panel WorkingArea { get; }

        [DefaultValue(false)]
        public bool Collapsed
        {
            get { return _collapsed; }
            set
            {
                if (_collapsed == value)
                {
                    return;
                }

                _collapsed = value;
                MainCheckBox.Checked = !value;
                if (value)
                {
                    _expandedHeight = Height;
                }

                WorkingArea.Visible = !value;
                Height = value ? MainCheckBox.Height : _expandedHeight;
            }
        }

        /// <summary>
        /// The group's text, shown on the header.
        /// </summary>
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get { return MainCheckBox.Text; }
            set
            {
                MainCheckBox.Text = value;
                MainCheckBox.RealText = value ?? string.Empty;
            }
        }

        public IconChar Image
        {
            get { return MainCheckBox.IconChar; }
            set { MainCheckBox.IconChar = value; }
        }

        public ContentAlignment ImageAlign
        {
            get { return MainCheckBox.ImageAlign; }
            set { MainCheckBox.ImageAlign = value; }
        }

        public ContentAlignment TextAlign
        {
            get { return MainCheckBox.TextAlign; }
            set { MainCheckBox.TextAlign = value; }
        }

        public int ImageSize
        {
            get { return MainCheckBox.IconSize; }
            set { MainCheckBox.IconSize = value; }
        }

        public Color ImageColor
        {
            get { return MainCheckBox.IconColor; }
            set { MainCheckBox.IconColor = value; }
        }

        /// <summary>
        /// A height given while the group is collapsed is the one it takes when expanded.
        /// </summary>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            if (_collapsed && (specified & BoundsSpecified.Height) != 0 && height != MainCheckBox.Height)
            {
                _expandedHeight = height;
                height = MainCheckBox.Height;
            }
            base.SetBoundsCore(x, y, width, height, specified);
        }
    }
}
