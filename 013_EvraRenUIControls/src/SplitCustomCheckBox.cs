/*
 * A check box drawn as a button, with an optional split section on its right (on its left when
 * RightToLeft) that opens a drop-down ContextMenuStrip, and a subclass that turns that menu into a
 * single-choice selector. Setting SplitMenuStrip, or ContextMenuStrip, which forwards to it, hooks
 * the strip's Opening and Closing events and turns ShowSplit on. While the split is shown, the
 * mouse and keyboard overrides bypass the base press handling, keep their own look in State and
 * open the menu through ShowContextMenuStrip. The Closing handler, WM_EXITMENULOOP and mouse-up
 * reset _isSplitMenuVisible and the look, while OnPaint recomputes the _dropDownRectangle that the
 * mouse handlers hit-test.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using FontMercury.Sharp;
using EvraRen.UI.Controls.ColorSetup;

namespace EvraRen.UI.Controls
{
    public class SplitCustomCheckBox : IconCheckBox
    {
        /// <summary>
        /// Twice the system 3D border width; it insets the divider lines and the focus rectangle,
        /// and GetPreferredSize adds it twice to the width.
        /// </summary>
        private static readonly int BorderSize = SystemInformation.Border3DSize.Width*2;
        /// <summary>
        /// Width in pixels of the drop-down section, also added to widths when sizing.
        /// </summary>
        private const int SplitSectionWidth = 20;
        private CheckBoxState _state;
        /// <summary>
        /// Hit area of the arrow in client coordinates. It is set only in OnPaint, so it stays
        /// empty until the first paint with the split shown, and no mouse position falls inside it
        /// before then.
        /// </summary>
        private Rectangle _dropDownRectangle;
        /// <summary>
        /// True from the strip's Opening until its Closing or WM_EXITMENULOOP; it blocks a second
        /// open while the menu is up.
        /// </summary>
        private bool _isSplitMenuVisible;
        private ContextMenuStrip _mSplitMenuStrip;
        private bool _showSplit;
        /// <summary>
        /// Armed by the Closing handler when a left click inside the arrow area dismissed the menu.
        /// The next ShowContextMenuStrip call clears it and returns without opening, so that click
        /// does not reopen the menu it just closed.
        /// </summary>
        private bool _skipNextOpen;
        /// <summary>
        /// Only subclasses can construct it. Outside design mode, the reassignment goes through the
        /// new Padding setter below, which adds 16 to the right side, so a right padding of 0
        /// becomes 16.
        /// </summary>
        protected SplitCustomCheckBox()
        {
            Appearance = Appearance.Button;
            if (FormExtensions.IsInDesignMode()) return;
            this.Padding = new Padding(this.Padding.Left, this.Padding.Top, this.Padding.Right, this.Padding.Bottom);
        }
        /// <summary>
        /// Claims the Down key while the split is shown, so the key reaches OnKeyDown instead of
        /// being used for focus navigation.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            if (keyData.Equals(Keys.Down) && this._showSplit)
                return true;
            return base.IsInputKey(keyData);
        }

        /// <summary>
        /// While the split is shown, the base class never sees the focus gain.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            if (_showSplit)
            {
                return;
            }
            base.OnGotFocus(e);

        }

        /// <summary>
        /// Down opens the menu unless it is already up, and Space without modifiers shows the
        /// pressed look; the base handler runs afterwards in every case.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs kevent)
        {
            if (_showSplit)
            {
                if (kevent.KeyCode.Equals(Keys.Down) && !_isSplitMenuVisible)
                {
                    ShowContextMenuStrip();

                }
                else if (kevent.KeyCode.Equals(Keys.Space) && kevent.Modifiers == 0)
                {

                    State = Checked ? CheckBoxState.CheckedPressed : CheckBoxState.UncheckedPressed;

                }
            }
            base.OnKeyDown(kevent);
        }

        protected override void OnKeyUp(KeyEventArgs kevent)
        {
            // Space returns to the normal look only when no mouse button is held, so a press begun
            // with the mouse keeps its pressed look.
            if (kevent.KeyCode.Equals(Keys.Space))
            {
                if (Control.MouseButtons == 0)
                {
                    State = Checked ? CheckBoxState.CheckedNormal : CheckBoxState.UncheckedNormal;
                }
            }
            else if (kevent.KeyCode.Equals(Keys.Apps))
            {
                // The Apps key opens the menu whenever a strip is assigned and not already
                // showing, whether or not ShowSplit is on.
                if (Control.MouseButtons == 0 && !_isSplitMenuVisible && _mSplitMenuStrip != null)
                {
                    ShowContextMenuStrip();
                }
            }
            base.OnKeyUp(kevent);
        }
        /// <summary>
        /// With the split shown, the base mouse-down is never called. A left press on the arrow
        /// opens the menu and skips the pressed look; any other press, including one on the arrow
        /// while the menu is up, only shows pressed.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (!_showSplit)
            {
                base.OnMouseDown(e);

                return;
            }
            if (_dropDownRectangle.Contains(e.Location))
            {
                if (!_isSplitMenuVisible && e.Button == MouseButtons.Left)
                {
                    ShowContextMenuStrip();
                    return;
                }
                else
                {
                    State = Checked ? CheckBoxState.CheckedPressed : CheckBoxState.UncheckedPressed;
                }
            }
            else
            {
                State = Checked ? CheckBoxState.CheckedPressed : CheckBoxState.UncheckedPressed;
            }
        }
        /// <summary>
        /// With the split shown, the base mouse-up is bypassed, so Click is raised here by hand.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            if (!_showSplit)
            {
                base.OnMouseUp(mevent);

                return;
            }
            // A right-button release anywhere inside the control opens the menu, as a context menu
            // would.
            if (mevent.Button == MouseButtons.Right && ClientRectangle.Contains(mevent.Location))
            {
                if (!_isSplitMenuVisible)
                {
                    ShowContextMenuStrip();
                    return;
                }
            }
            // Once no menu is showing, the look is reset from cursor and focus. Click fires only
            // for releases inside the control but outside the arrow area, so releasing on the
            // arrow never triggers the check box.
            if (_mSplitMenuStrip == null || !_isSplitMenuVisible)
            {
                SetButtonDrawState();
                if (ClientRectangle.Contains(mevent.Location) && !_dropDownRectangle.Contains(mevent.Location))
                {
                    OnClick(new EventArgs());
                }
            }
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);

            if (!_showSplit)
            {
                return;
            }

            var g = pevent.Graphics;

            var bounds = ClientRectangle;

            // Example: a 100×30 client with BorderSize 4 gives the arrow area (80, 0, 20, 30) and
            // a focus rectangle (3, 3, 76, 24) that stops short of it.
            _dropDownRectangle = new Rectangle(bounds.Right - SplitSectionWidth, 0,
                                    SplitSectionWidth, bounds.Height);

            var internalBorder = BorderSize;

            var focusRect = new Rectangle(internalBorder - 1,
                                            internalBorder - 1,
                                            bounds.Width - _dropDownRectangle.Width - internalBorder,
                                            bounds.Height - internalBorder*2 + 2);

            // Right-to-left moves the arrow area to X = 1 and starts the focus rectangle at its
            // right edge, 21 in the example. The shadow line and face line form a two-pixel
            // divider at the section boundary.
            if (RightToLeft == RightToLeft.Yes)
            {
                _dropDownRectangle.X = bounds.Left + 1;
                focusRect.X = _dropDownRectangle.Right;

                g.DrawLine(SystemPens.ButtonShadow, bounds.Left + SplitSectionWidth, BorderSize, bounds.Left + SplitSectionWidth, bounds.Bottom - BorderSize);
                g.DrawLine(SystemPens.ButtonFace, bounds.Left + SplitSectionWidth + 1, BorderSize, bounds.Left + SplitSectionWidth + 1, bounds.Bottom - BorderSize);
            }
            else
            {
                g.DrawLine(SystemPens.ButtonShadow, bounds.Right - SplitSectionWidth, BorderSize, bounds.Right - SplitSectionWidth, bounds.Bottom - BorderSize);
                g.DrawLine(SystemPens.ButtonFace, bounds.Right - SplitSectionWidth - 1, BorderSize, bounds.Right - SplitSectionWidth - 1, bounds.Bottom - BorderSize);
            }

            PaintArrow(g, _dropDownRectangle);

            // The focus rectangle is left out while the pressed look is shown.
            if ((State != CheckBoxState.UncheckedPressed && State != CheckBoxState.CheckedPressed ) && Focused && ShowFocusCues)
            {
                ControlPaint.DrawFocusRectangle(g, focusRect);
            }
        }
        /// <summary>
        /// Draws a small downward triangle centred in the area: for (80, 0, 20, 30) the centre is
        /// (88, 15) and the points are (86, 14), (91, 14) and (88, 17). An odd width shifts it one
        /// pixel right. The arrow is greyed when the control is disabled, and also under the two
        /// conditions that make ShowContextMenuStrip refuse to open.
        /// </summary>
        private void PaintArrow(Graphics g, Rectangle dropDownRect)
        {
            var arrow = new Point(Convert.ToInt32(dropDownRect.Left - 2 + dropDownRect.Width / 2), Convert.ToInt32(dropDownRect.Top + dropDownRect.Height / 2));

            arrow.X += dropDownRect.Width % 2;

            var arrows = new[] { new Point(arrow.X - 2, arrow.Y - 1), new Point(arrow.X + 3, arrow.Y - 1), new Point(arrow.X, arrow.Y + 2) };

            if (!Enabled || ((this.DisableConextMenuOnChecked && Checked) || !this._mSplitMenuStrip.Enabled))
            {
                g.FillPolygon(SystemBrushes.ButtonShadow, arrows);
            }
            else
            {
                g.FillPolygon(SystemBrushes.ControlText, arrows);
            }

        }

        /// <summary>
        /// With the split shown, AutoSize switches to the own calculation. Otherwise, if the text
        /// plus the 20-pixel section exceeds the base width, the base size grows by 20 +
        /// 2×BorderSize, which is 28 when BorderSize is 4. With no text, or with the split hidden,
        /// the base size is returned unchanged.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            var preferredSize = base.GetPreferredSize(proposedSize);

            if (_showSplit)
            {
                if (AutoSize)
                {
                    return this.CalculateButtonAutoSize();
                }
                if (!string.IsNullOrEmpty(Text))
                {
                    if (TextRenderer.MeasureText(Text, Font).Width + SplitSectionWidth > preferredSize.Width)
                    {
                        return preferredSize + new System.Drawing.Size(SplitSectionWidth + BorderSize * 2, 0);
                    }
                }
            }
            return preferredSize;
        }

        /// <summary>
        /// Combines text and image according to TextImageRelation, adding 4 pixels to non-empty
        /// text and 6 plus Padding around the whole. Example: 50×13 text, no image, ImageBeforeText
        /// and a right padding of 16 give text 54×17, then 76×23, and 96×23 once the split section
        /// is added.
        /// </summary>
        private Size CalculateButtonAutoSize()
        {
            var tempSize = System.Drawing.Size.Empty;
            var textSize = System.Windows.Forms.TextRenderer.MeasureText(this.Text, this.Font);
            var imageSize = this.Image?.Size ?? Size.Empty;
            if (this.Text.Length != 0)
            {
                textSize.Height = textSize.Height + 4;
                textSize.Width = textSize.Width + 4;
            }
            switch (this.TextImageRelation)
            {
                case TextImageRelation.Overlay:
                    tempSize.Height = (Math.Max(this.Text.Length == 0 ? 0 : textSize.Height, imageSize.Height));
                    tempSize.Width = (Math.Max(textSize.Width, imageSize.Width));
                    break;

                case TextImageRelation.ImageAboveText:
                case TextImageRelation.TextAboveImage:
                    tempSize.Height = (textSize.Height + imageSize.Height);
                    tempSize.Width = (Math.Max(textSize.Width, imageSize.Width));
                    break;

                case TextImageRelation.ImageBeforeText:
                case TextImageRelation.TextBeforeImage:
                    tempSize.Height = (Math.Max(textSize.Height, imageSize.Height));
                    tempSize.Width = (textSize.Width + imageSize.Width);
                    break;
            }
            tempSize.Height = tempSize.Height + this.Padding.Vertical + 6;
            tempSize.Width = tempSize.Width + this.Padding.Horizontal + 6;
            if (_showSplit)
            {
                tempSize.Width += SplitSectionWidth;
            }
            return tempSize;
        }
        /// <summary>
        /// Opening is refused when the strip is disabled, or when DisableConextMenuOnChecked is set
        /// and the box is checked. A pending skip flag is consumed once. Otherwise the pressed look
        /// is shown and the strip opens at the control's bottom-left corner, extending down and
        /// right.
        /// </summary>
        private void ShowContextMenuStrip()
        {
            if (DisableConextMenuOnChecked && Checked || !_mSplitMenuStrip.Enabled)
            {
                return;
            }
            if (_skipNextOpen)
            {
                _skipNextOpen = false;
                return;
            }
            State = Checked ? CheckBoxState.CheckedPressed : CheckBoxState.UncheckedPressed;
            _mSplitMenuStrip?.Show(this, new Point(0, this.Height), ToolStripDropDownDirection.BelowRight);
        }

        private void SplitMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            _isSplitMenuVisible = true;
        }

        private void SplitMenuStrip_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            _isSplitMenuVisible = false;
            SetButtonDrawState();
            // Only a dismissal by a click inside the application can arm the skip; any other close
            // reason leaves the flag as it was.
            if (e.CloseReason == ToolStripDropDownCloseReason.AppClicked)
            {
                //the cursor must in this control, and must be the left button to trigger the _skipNextOpen
                _skipNextOpen = _dropDownRectangle.Contains(this.PointToClient(Cursor.Position)) && Control.MouseButtons == MouseButtons.Left;
            }

        }

        private const int WM_EXITMENULOOP = 0x0212;
        /// <summary>
        /// The end of the menu loop is a second path that clears the visible flag and the pressed
        /// look; the message is still passed to the base.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_EXITMENULOOP)
            {
                _isSplitMenuVisible = false;
                SetButtonDrawState();
            }
            base.WndProc(ref m);
        }
        /// <summary>
        /// The cursor is checked first, in the parent's coordinates, so Parent must be set. Over
        /// the control the look is hot even when the box is checked; after that come focus, then
        /// disabled. The enabled, unfocused fallback always uses the unchecked look.
        /// </summary>
        private void SetButtonDrawState()
        {
            if (this.Bounds.Contains(this.Parent.PointToClient(Cursor.Position)))
            {
                State = CheckBoxState.UncheckedHot;
            }
            else if (Focused)
            {
                State = Checked ? CheckBoxState.CheckedNormal : CheckBoxState.UncheckedNormal;
            }
            else if (!Enabled)
            {
                State = CheckBoxState.UncheckedDisabled;
            }
            else
            {
                State = CheckBoxState.UncheckedNormal;
            }
        }
        /// <summary>
        /// Redirects the standard ContextMenuStrip property to the split menu, so assigning a
        /// context menu the usual way also turns the split on; the property is hidden from the
        /// property grid.
        /// </summary>
        [Browsable(false)]
        public override ContextMenuStrip ContextMenuStrip
        {
            get
            {
                return SplitMenuStrip;
            }
            set
            {
                SplitMenuStrip = value;
            }
        }
        [DefaultValue(null)]
        protected virtual ContextMenuStrip SplitMenuStrip
        {
            get
            {
                return _mSplitMenuStrip;
            }
            // Handlers are removed from the previous strip before the new one is hooked, so a
            // strip is never subscribed twice; assigning null turns the split off.
            set
            {
                if (this._mSplitMenuStrip != null)
                {
                    this._mSplitMenuStrip.Closing -= new ToolStripDropDownClosingEventHandler(this.SplitMenuStrip_Closing);
                    this._mSplitMenuStrip.Opening -= new CancelEventHandler(this.SplitMenuStrip_Opening);
                }
                if (value != null)
                {
                    ShowSplit = true;
                    value.Closing += new ToolStripDropDownClosingEventHandler(this.SplitMenuStrip_Closing);
                    value.Opening += new CancelEventHandler(this.SplitMenuStrip_Opening);
                }
                else
                {
                    ShowSplit = false;
                }
                this._mSplitMenuStrip = value;
            }
        }
        /// <summary>
        /// Write-only. A real change repaints and asks the parent to lay out again, since the
        /// preferred size depends on it.
        /// </summary>
        [DefaultValue(false)]
        public bool ShowSplit
        {
            set
            {
                if (value != _showSplit)
                {
                    _showSplit = value;
                    this.Invalidate();
                    this.Parent?.PerformLayout();
                }
            }
        }
        [DefaultValue(false)]
        public bool DisableConextMenuOnChecked { get; set; }

        /// <summary>
        /// Every assignment adds 16 to the right side before storing it, so writing back a value
        /// read from the getter grows it by 16 each time.
        /// </summary>
        public new Padding Padding
        {
            get => base.Padding;
            set
            {
                value.Right += 16;
                base.Padding = value;
            }
        }

        /// <summary>
        /// The look kept by this class. Changing it repaints, and OnPaint reads it only to suppress
        /// the focus rectangle while pressed.
        /// </summary>
        private CheckBoxState State
        {
            get
            {
                return _state;
            }
            set
            {
                if (!_state.Equals(value))
                {
                    _state = value;
                    Invalidate();
                }
            }
        }
    }
    /// <summary>
    /// Uses the split menu as a list of exclusive choices, and the selected item's text becomes the
    /// button's text.
    /// </summary>
    public class StateSplitCustomCheckBox : SplitCustomCheckBox
    {
        private MutualGroupItems<ToolStripMenuItem> _groupButtons;

        public StateSplitCustomCheckBox()
        {
        }
        /// <summary>
        /// Registers the control with the container so that it is disposed along with it.
        /// </summary>
        public StateSplitCustomCheckBox(IContainer container)
        {
            container.Add(this);
        }



        /// <summary>
        /// Assigns the strip, which turns the split on, and gives it the custom renderer. Every
        /// item must be a ToolStripMenuItem, because the fallback explicit cast throws otherwise;
        /// each item gets a blank, unscaled 22×22 bitmap as its image. Any previous group is
        /// unhooked before a new one is built, and the first item is selected, or null for an empty
        /// menu.
        /// </summary>
        public void InitializeContextMenuStrip(ContextMenuStrip contextMenuStrip)
        {

            var menuItems = new List<ToolStripMenuItem>();
            SplitMenuStrip = contextMenuStrip;
            SplitMenuStrip.Renderer = new ColorSetupFactory.CustomContextMenuRenderer();
            foreach (var item in this.ContextMenuStrip.Items)
            {
                var menuItem = item as ToolStripMenuItem;
                if (menuItem == null)
                {
                    menuItem = (ToolStripMenuItem)item;
                }

                menuItem.Image = new Bitmap(22, 22);
                menuItem.ImageScaling = ToolStripItemImageScaling.None;
                menuItems.Add(menuItem);
            }
            if (_groupButtons != null)
            {
                _groupButtons.SelectionChanged -= GroupButtons_CheckedChanged;
            }

            this._groupButtons = new MutualGroupItems<ToolStripMenuItem>(menuItems.ToArray());
            this._groupButtons.SelectionChanged += GroupButtons_CheckedChanged;

            this.SelectedItem = menuItems.FirstOrDefault();

        }

        /// <summary>
        /// Text is updated before SelectedItemChanged fires, so handlers already see the new
        /// caption.
        /// </summary>
        private void GroupButtons_CheckedChanged(object sender, EventArgs e)
        {
            this.Text = _groupButtons.SelectedItem.Text;
            SelectedItemChanged?.Invoke(this, EventArgs.Empty);

        }

        public event EventHandler SelectedItemChanged;
        /// <summary>
        /// Both getters need InitializeContextMenuStrip to have run first; before that, only the
        /// SelectedItem setter is tolerated, and it is ignored.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public System.Collections.Generic.IList<ToolStripMenuItem> Items
        {
            get { return _groupButtons.Items; }
        }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ToolStripMenuItem SelectedItem
        {
            get { return _groupButtons.SelectedItem; }
            set
            {
                if (_groupButtons != null)
                    _groupButtons.SelectedItem = value;
            }
        }
        /// <summary>
        /// Hides the <see cref="SplitMenuStrip"/> property in the designer, because it is assigned in its own way.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected override ContextMenuStrip SplitMenuStrip
        {
            get { return base.SplitMenuStrip; }
            set { base.SplitMenuStrip = value; }
        }
    }
}
