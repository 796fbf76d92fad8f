/*
 * A title bar control: a three-column table holds the icon, the title label and a panel of
 * minimize, maximize and close buttons, all acting on the control at Parent.Parent. That control
 * must be a Form, or every handler throws on the cast. A mouse press on the title or the table is
 * passed to the form's window, a double click toggles between maximized and normal, and each paint
 * copies the form's text and icon into the bar. The public Set methods let the host show, hide,
 * enable and restyle the pieces.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using FontMercury.Sharp;
using EvraRen.UI.Controls.ColorSetup;

namespace EvraRen.UI.Controls
{
    public class TitleBarCustom : UserControl
    {
        private IContainer components;
        private Label _customTitle;
        [DllImport("user32.dll")]
        private static extern void ReleaseCapture();
        [DllImport("user32.dll")]
        private static extern void SendMessage(IntPtr one, Int32 two, Int32 three, Int32 four);
        private IconButton _maximizeWindow;
        private IconButton _minimizeWindow;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel panel1;
        private IconButton _closeWindow;
        public PictureBox _iconPictureBox;

        /// <summary>
        /// InitializeComponent already attaches the mouse handler to the label; removing it before
        /// adding it again keeps exactly one subscription.
        /// </summary>
        public TitleBarCustom()
        {
            InitializeComponent();
            //Events
            _customTitle.MouseDown -= _titleBar_MouseDown;
            _customTitle.MouseDown += _titleBar_MouseDown;

            ColorSetupFactory.SetControlColorSettings(this);

        }

        /// <summary>
        /// A double click maximizes a normal window and restores any other state, including
        /// minimized. A single press releases mouse capture and then sends a window message to the
        /// form's handle.
        /// </summary>
        private void _titleBar_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Clicks == 2)
            {
                if (((Form)this.Parent.Parent).WindowState == FormWindowState.Normal)
                {

                    ((Form)this.Parent.Parent).WindowState = FormWindowState.Maximized;

                }
                else
                {
                    ((Form)this.Parent.Parent).WindowState = FormWindowState.Normal;
                }
            }
            else
            {
                ReleaseCapture();
                SendMessage(((Form)this.Parent.Parent).Handle, 0x112, 0xf012, 0);
            }
        }

        private void _minimizeWindow_Click(object sender, EventArgs e)
        {
            ((Form)this.Parent.Parent).WindowState = FormWindowState.Minimized;
        }

        /// <summary>
        /// Same toggle as the double click: Normal goes to Maximized, and any other state goes back
        /// to Normal.
        /// </summary>
        private void _maximizeWindow_Click(object sender, EventArgs e)
        {

            if (((Form)this.Parent.Parent).WindowState == FormWindowState.Normal)
            {

                ((Form)this.Parent.Parent).WindowState = FormWindowState.Maximized;

            }

            else
            {

                ((Form)this.Parent.Parent).WindowState = FormWindowState.Normal;

            }
        }

        private void _closeWindow_Click(object sender, EventArgs e)
        {
            ((Form)this.Parent.Parent).Close();
        }

        /// <summary>
        /// Runs on every repaint of the table, so the title and icon follow later changes to the
        /// form's Text and Icon. With no image, the picture box is collapsed to zero width.
        /// </summary>
        private void _titleBar_Paint(object sender, PaintEventArgs e)
        {
            this._customTitle.Text = ((Form)this.Parent.Parent).Text;

            if (((Form)this.Parent.Parent).Icon != null)
            {
                this.SetIcon(((Form)this.Parent.Parent).Icon);
            }

            if (this._iconPictureBox.Image == null)
            {
                this._iconPictureBox.Width = 0;
            }

        }

        /// <summary>
        /// Keeps the picture box's current size; the overload below also sets the size.
        /// </summary>
        public void SetIcon(Icon icon)
        {
            this._iconPictureBox.Image = icon.ToBitmap();
        }

        public void SetIcon(Icon icon, Size iconSize)
        {
            this._iconPictureBox.Image = icon.ToBitmap();
            this._iconPictureBox.Size = iconSize;
        }

        public void SetMinimizeVisible(bool isVisible)
        {
            this._minimizeWindow.Visible = isVisible;
        }

        public void SetMaximizeVisible(bool isVisible)
        {
            this._maximizeWindow.Visible = isVisible;
        }

        public void SetCloseVisible(bool isVisible)
        {
            this._closeWindow.Visible = isVisible;
        }

        public void SetMinimizeEnabled(bool isEnabled)
        {
            this._minimizeWindow.Enabled = isEnabled;
        }

        public void SetMaximizeEnabled(bool isEnabled)
        {
            this._maximizeWindow.Enabled = isEnabled;
        }

        public void SetCloseEnabled(bool isEnabled)
        {
            this._closeWindow.Enabled = isEnabled;
        }

        public void SetTitleFont(Font titleFont)
        {
            this._customTitle.Font = titleFont;
        }

        public void SetTitleLabelColor(Color color)
        {
            this._customTitle.ForeColor = color;
        }

        /// <summary>
        /// Applies one size and one colour to all three caption buttons.
        /// </summary>
        public void SetTitleBarIcons(int size, Color color)
        {
            this._maximizeWindow.IconSize = size;
            this._maximizeWindow.IconColor = color;

            this._minimizeWindow.IconSize = size;
            this._minimizeWindow.IconColor = color;


            this._closeWindow.IconSize = size;
            this._closeWindow.IconColor = color;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The icon column sizes to its content, the title column takes the remaining width and the
        /// button panel gets a fixed 99 pixels. The table is docked to the top and handles Paint
        /// and MouseDown for the whole bar.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this._minimizeWindow = new FontMercury.Sharp.IconButton();
            this._maximizeWindow = new FontMercury.Sharp.IconButton();
            this._closeWindow = new FontMercury.Sharp.IconButton();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._customTitle = new System.Windows.Forms.Label();
            this._iconPictureBox = new System.Windows.Forms.PictureBox();
            this.panel1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._iconPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this._minimizeWindow);
            this.panel1.Controls.Add(this._maximizeWindow);
            this.panel1.Controls.Add(this._closeWindow);
            this.panel1.Location = new System.Drawing.Point(508, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(91, 19);
            this.panel1.TabIndex = 7;
            // 
            // _minimizeWindow
            // 
            this._minimizeWindow.FlatAppearance.BorderSize = 0;
            this._minimizeWindow.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._minimizeWindow.IconChar = FontMercury.Sharp.IconChar.WindowMinimize;
            this._minimizeWindow.IconColor = System.Drawing.Color.Black;
            this._minimizeWindow.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._minimizeWindow.IconSize = 18;
            this._minimizeWindow.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this._minimizeWindow.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._minimizeWindow.Location = new System.Drawing.Point(0, 0);
            this._minimizeWindow.Margin = new System.Windows.Forms.Padding(0);
            this._minimizeWindow.Name = "_minimizeWindow";
            this._minimizeWindow.Size = new System.Drawing.Size(33, 19);
            this._minimizeWindow.TabIndex = 2;
            this._minimizeWindow.Tag = "TitleBarButtons";
            this._minimizeWindow.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this._minimizeWindow.Click += new System.EventHandler(this._minimizeWindow_Click);
            // 
            // _maximizeWindow
            // 
            this._maximizeWindow.FlatAppearance.BorderSize = 0;
            this._maximizeWindow.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._maximizeWindow.IconChar = FontMercury.Sharp.IconChar.WindowMaximize;
            this._maximizeWindow.IconColor = System.Drawing.Color.Black;
            this._maximizeWindow.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._maximizeWindow.IconSize = 18;
            this._maximizeWindow.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._maximizeWindow.Location = new System.Drawing.Point(31, 0);
            this._maximizeWindow.Margin = new System.Windows.Forms.Padding(0);
            this._maximizeWindow.Name = "_maximizeWindow";
            this._maximizeWindow.Size = new System.Drawing.Size(33, 19);
            this._maximizeWindow.TabIndex = 3;
            this._maximizeWindow.Tag = "TitleBarButtons";
            this._maximizeWindow.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this._maximizeWindow.Click += new System.EventHandler(this._maximizeWindow_Click);
            // 
            // _closeWindow
            // 
            this._closeWindow.FlatAppearance.BorderSize = 0;
            this._closeWindow.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._closeWindow.IconChar = FontMercury.Sharp.IconChar.Plus;
            this._closeWindow.IconColor = System.Drawing.Color.Black;
            this._closeWindow.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._closeWindow.IconSize = 18;
            this._closeWindow.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._closeWindow.Location = new System.Drawing.Point(61, 0);
            this._closeWindow.Margin = new System.Windows.Forms.Padding(0);
            this._closeWindow.Name = "_closeWindow";
            this._closeWindow.Rotation = 45D;
            this._closeWindow.Size = new System.Drawing.Size(33, 19);
            this._closeWindow.TabIndex = 4;
            this._closeWindow.Tag = "TitleBarButtons";
            this._closeWindow.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this._closeWindow.Click += new System.EventHandler(this._closeWindow_Click);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 99F));
            this.tableLayoutPanel1.Controls.Add(this.panel1, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this._customTitle, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this._iconPictureBox, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(604, 26);
            this.tableLayoutPanel1.TabIndex = 6;
            this.tableLayoutPanel1.Paint += new System.Windows.Forms.PaintEventHandler(this._titleBar_Paint);
            this.tableLayoutPanel1.MouseDown += new System.Windows.Forms.MouseEventHandler(this._titleBar_MouseDown);
            // 
            // _customTitle
            // 
            this._customTitle.AutoSize = true;
            this._customTitle.Dock = System.Windows.Forms.DockStyle.Left;
            this._customTitle.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._customTitle.Location = new System.Drawing.Point(29, 0);
            this._customTitle.Name = "_customTitle";
            this._customTitle.Size = new System.Drawing.Size(63, 26);
            this._customTitle.TabIndex = 5;
            this._customTitle.Text = "EvraRen";
            this._customTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._customTitle.MouseDown += new System.Windows.Forms.MouseEventHandler(this._titleBar_MouseDown);
            // 
            // _iconPictureBox
            // 
            this._iconPictureBox.Location = new System.Drawing.Point(3, 3);
            this._iconPictureBox.Name = "_iconPictureBox";
            this._iconPictureBox.Size = new System.Drawing.Size(20, 20);
            this._iconPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this._iconPictureBox.TabIndex = 6;
            this._iconPictureBox.TabStop = false;
            // 
            // TitleBarCustom
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "TitleBar";
            this.Size = new System.Drawing.Size(604, 26);
            this.panel1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._iconPictureBox)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
