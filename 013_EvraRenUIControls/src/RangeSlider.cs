/*
 * A WinForms user control that draws a horizontal track with a draggable value thumb above it, two
 * optional range pickers below it, an optional subrange band and an optional mark bar. All
 * positions are integers between Min and Max. Property setters validate through CheckRange, clamp,
 * raise RangeChanged or ValueChanged and repaint. Resize lays out the track rectangle, and every
 * value-to-pixel conversion depends on it. Paint draws the parts and records each picker's bounds,
 * and the mouse handlers hit-test against those recorded bounds, so hit testing reflects the last
 * paint. Arrow keys step Value, and an application-wide message filter, added in the constructor
 * and removed in Dispose, reports when the arrow key is released.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;

namespace EvraRen.UI.Controls
{
    /// <summary>
    /// Implements IMessageFilter so it can see key-up messages anywhere in the application, not
    /// only those sent to this control.
    /// </summary>
    public class RangeSlider : UserControl, IMessageFilter
    {
        private const int DefaultControlHeight = 30;
        /// <summary>
        /// Vertical nudge in pixels: the track is raised by this much in Resize, and the value
        /// thumb starts this far above the track top.
        /// </summary>
        private const int ThumbHeightOffset = 2;
        /// <summary>
        /// Height of the track rectangle in pixels.
        /// </summary>
        private const int SelectionRangeHeight = 15;
        /// <summary>
        /// Win32 message codes (WM_KEYUP, WM_KEYDOWN, WM_SYSKEYDOWN), compared against Message.Msg.
        /// </summary>
        private const int WmKeyup = 0x0101;
        private const int WmKeydown = 0x0100;
        private const int WmSyskeydown = 0x0104;

        // UI control elements info
        private readonly Size _pickerSize;
        /// <summary>
        /// Pentagon outline of the value thumb, built around x = 0 so that translating by a pixel x
        /// centres it on that position.
        /// </summary>
        private readonly GraphicsPath _pickerPath = new GraphicsPath();
        /// <summary>
        /// Triangle shared by both range pickers, centred on the origin; the paint methods move and
        /// rotate it in place and then undo the change.
        /// </summary>
        private readonly GraphicsPath _arrowPath = new GraphicsPath();
        /// <summary>
        /// Track rectangle computed in Resize; all pixel positions are measured from its left edge.
        /// </summary>
        private Rectangle _rangeSliderRectange;
        /// <summary>
        /// True between MouseDown and MouseUp; MouseMove only changes values while it is set.
        /// </summary>
        private bool _isValueSelectionActive;
        /// <summary>
        /// Bounds recorded by the last paint and used by GetSelectedPicker for hit testing.
        /// </summary>
        private RectangleF _valuePickerBounds;
        private RectangleF _rangeStartPickerBounds;
        private RectangleF _rangeEndPickerBounds;
        /// <summary>
        /// Set for every key seen in ProcessCmdKey and cleared when an arrow key-up is reported.
        /// </summary>
        private Keys _lastPressedKey;

        #region Properties
        // Value-associated fields
        private int _min;
        private int _max = 100;
        private int _rangeStart;
        private int _rangeEnd = 100;
        private int _subrangeStart;
        private int _subrangeEnd = 100;
        /// <summary>
        /// Null means no mark is drawn.
        /// </summary>
        private int? _sliderMark;
        private int _value = 50;
        /// <summary>
        /// Value captured at MouseDown so MouseUp can tell whether the drag changed anything.
        /// </summary>
        private int _valueOnMouseDown;

        // Additional properties
        private SelectedPicker _selectedPicker;
        /// <summary>
        /// Picker captured at MouseDown and moved by the following MouseMove calls.
        /// </summary>
        private SelectedPicker _movingPicker;
        private int _stepSize = 1;
        private bool _showSubrange;
        private bool _rangeStartFixed;
        private bool _rangeEndFixed;

        // Brush - assotiated fields
        private SolidBrush _rangeBackgroundBrush = new SolidBrush(Color.White);
        private SolidBrush _rangeForegroundBrush = new SolidBrush(Color.LightBlue);
        private SolidBrush _subrangeBrush = new SolidBrush(Color.GreenYellow);
        private SolidBrush _sliderMarkBrush = new SolidBrush(Color.Red);
        private bool _showRangeStart = true;
        private bool _showRangeEnd = true;

        [Description("Minimum value of the slider.")]
        [DefaultValue(0)]
        public int Min
        {
            get => _min;
            // Min is not checked against Max. Dependent values are pulled up in order: RangeStart,
            // SubrangeStart, SliderMark and Value. The nested setters validate against the new
            // Min. Example: Min changes from 0 to 20 while RangeStart is 10, so RangeStart becomes
            // 20 and RangeChanged fires.
            set
            {
                _min = value;
                // A hidden start picker always tracks Min.
                if (!ShowRangeStart)
                {
                    RangeStart = _min;
                }

                if (RangeStart < _min)
                {
                    RangeStart = _min;
                }

                if (SubrangeStart < _min)
                {
                    SubrangeStart = _min;
                }

                // With a null mark the lifted comparison is false, so an absent mark stays absent.
                if (SliderMark < _min)
                {
                    SliderMark = null;
                }

                if (Value < _min)
                {
                    Value = _min;
                }

                Invalidate();
            }
        }

        [Description("Maximum value of the slider.")]
        [DefaultValue(100)]
        public int Max
        {
            get => _max;
            // Mirror of the Min setter. RangeEnd, SubrangeEnd, SliderMark and Value are pulled
            // down to the new Max, and a hidden end picker tracks Max.
            set
            {
                _max = value;
                if (!ShowRangeEnd)
                {
                    RangeEnd = _max;
                }

                if (RangeEnd > _max)
                {
                    RangeEnd = _max;
                }

                if (SubrangeEnd > _max)
                {
                    SubrangeEnd = _max;
                }

                if (SliderMark > _max)
                {
                    SliderMark = null;
                }

                if (Value > _max)
                {
                    Value = _max;
                }

                Invalidate();
            }
        }

        [Description("Start value of the selection range.")]
        [DefaultValue(0)]
        public int RangeStart
        {
            get => _rangeStart;
            set
            {
                // Throws when the value lies outside Min..Max, unless Min equals Max.
                CheckRange(value);

                // Without crossing, RangeStart is clamped to RangeEnd rather than rejected.
                if (!RangeCrossingEnabled && value > RangeEnd)
                {
                    value = RangeEnd;
                }

                // No event and no repaint when nothing changes.
                if (_rangeStart == value)
                {
                    return;
                }

                _rangeStart = value;
                RangeChanged?.Invoke(this, EventArgs.Empty);
                // Refresh repaints immediately, unlike the Invalidate used by the other setters.
                Refresh();
            }
        }

        private void CheckRange(int value)
        {
            // When Min equals Max the check is skipped, so any value is accepted; for example,
            // with Min = Max = 5 a value of 100 passes.
            if (Min == Max)
                return;

            if (value < Min || value > Max)
                throw new ArgumentOutOfRangeException("value", "Value must be in the range from Min to Max");
        }

        [Description("Maximum value of the selection range.")]
        [DefaultValue(100)]
        public int RangeEnd
        {
            get => _rangeEnd;
            set
            {
                CheckRange(value);

                // Without crossing, RangeEnd is clamped up to RangeStart.
                if (!RangeCrossingEnabled && value < RangeStart)
                {
                    value = RangeStart;
                }

                if (_rangeEnd == value)
                {
                    return;
                }

                _rangeEnd = value;
                RangeChanged?.Invoke(this, EventArgs.Empty);
                Refresh();
            }
        }

        [Description("Start value of the selection subrange.")]
        [DefaultValue(0)]
        public int SubrangeStart
        {
            get => _subrangeStart;
            // The subrange is display-only: it is range-checked but raises no event and is not
            // ordered.
            set
            {
                CheckRange(value);

                if (_subrangeStart == value)
                {
                    return;
                }

                _subrangeStart = value;
                Invalidate();
            }
        }

        [Description("End value of the selection subrange.")]
        [DefaultValue(100)]
        public int SubrangeEnd
        {
            get => _subrangeEnd;
            set
            {
                CheckRange(value);
                if (_subrangeEnd == value)
                {
                    return;
                }

                _subrangeEnd = value;
                Invalidate();
            }
        }

        [Description("Mark value in the range slider.")]
        public int? SliderMark
        {
            get => _sliderMark;
            set
            {
                // Null clears the mark and is never range-checked.
                if (value != null)
                { 
                    CheckRange(value.Value);
                }

                if (_sliderMark == value)
                {
                    return;
                }

                _sliderMark = value;
                Invalidate();
            }
        }

        [Description("Current value.")]
        [DefaultValue(50)]
        public int Value
        {
            get => _value;
            set
            {
                CheckRange(value);

                // In this mode the requested value moves the whole range so its midpoint follows
                // the value, and the range width is kept. Each shift is clipped so the range stays
                // inside Min..Max. Example: Min 0, Max 100, range 20..40 and value 95. The shift
                // is 65, clipped to 60, so the range becomes 80..100 and Value is 90.
                if (IsRangeDefinedBySlider)
                {
                    var rangeWidth = RangeEnd - RangeStart;
                    var middle = RangeStart + rangeWidth / 2;
                    var shift = value - middle;

                    if (shift < 0)
                    {
                        shift = Math.Max(Min, RangeStart + shift) - RangeStart;
                    }
                    if (shift > 0)
                    {
                        shift = Math.Min(Max, RangeEnd + shift) - RangeEnd;
                    }

                    // The leading edge moves first, so the range never crosses itself on the way.
                    // If RangeStart were raised past the old RangeEnd first, the setter would
                    // clamp it when crossing is disabled. RangeChanged fires once for each edge
                    // that moves.
                    if (shift > 0)
                    {
                        RangeEnd += shift;
                        RangeStart += shift;
                    }
                    else
                    {
                        RangeStart += shift;
                        RangeEnd += shift;
                    }
                    // The stored value is the new midpoint, which can differ from the requested
                    // value. With a width of 20, the midpoint is RangeStart + 10.
                    value = RangeStart + rangeWidth / 2;
                }

                // Early exit means ValueChanged fires only on a real change.
                if(_value == value)
                {
                    return;
                }

                _value = value;
                ValueChanged?.Invoke(this, EventArgs.Empty);
                Refresh();
            }
        }

        [Description("Number of position the slider moves in response to keyboard input (arrow keys).")]
        [DefaultValue(1)]
        public int StepSize
        {
            get => _stepSize;
            set
            {
                // Zero or negative steps are rejected because the arrow keys add and subtract this
                // amount.
                if (value <= 0)
                {
                    throw new ArgumentException("StepSize must be greater than 0.");
                }
                _stepSize = value;
            }
        }

        [Description("Is range defined by slider?")]
        [DefaultValue(false)]
        public bool IsRangeDefinedBySlider { get; set; }


        [Description("Background color of the range.")]
        [DefaultValue(typeof(Color), "White")]
        public Color RangeBackColor
        {
            get => _rangeBackgroundBrush.Color;
            set
            {
                // Each colour setter disposes the old brush and creates a new one, because the
                // painting code uses these brushes directly.
                _rangeBackgroundBrush.Dispose();
                _rangeBackgroundBrush = new SolidBrush(value);
                Invalidate();
            }
        }

        [Description("Foreground color of the range.")]
        [DefaultValue(typeof(Color), "LightBlue")]
        public Color RangeForeColor
        {
            get => _rangeForegroundBrush.Color;
            set
            {
                _rangeForegroundBrush.Dispose();
                _rangeForegroundBrush = new SolidBrush(value);
                Invalidate();
            }
        }

        [Description("Color of the subrange.")]
        [DefaultValue(typeof(Color), "GreenYellow")]
        public Color SubrangeColor
        {
            get => _subrangeBrush.Color;
            set
            {
                _subrangeBrush.Dispose();
                _subrangeBrush = new SolidBrush(value);
                Invalidate();
            }
        }

        [Description("Color of slider mark.")]
        [DefaultValue(typeof(Color), "Red")]
        public Color SliderMarkColor
        {
            get => _sliderMarkBrush.Color;
            set
            {
                _sliderMarkBrush.Dispose();
                _sliderMarkBrush = new SolidBrush(value);
                Invalidate();
            }
        }

        [Description("Indicates whether subrange will be shown.")]
        [DefaultValue(false)]
        public bool ShowSubrange
        {
            get => _showSubrange;
            set
            {
                // Only affects painting; the subrange values are kept either way.
                _showSubrange = value;
                Invalidate();
            }
        }

        [Description("Indicates whether range start thumb modification by mouse will be enabled.")]
        [DefaultValue(false)]
        public bool RangeStartFixed
        {
            get => _rangeStartFixed;
            set
            {
                // A fixed start picker is drawn as a single arrow and is ignored by hit testing
                // and dragging; code can still set RangeStart.
                _rangeStartFixed = value;
                Invalidate();
            }

        }

        [Description("Indicates whether range maximum thumb modification by mouse will be enabled.")]
        [DefaultValue(false)]
        public bool RangeEndFixed
        {
            get => _rangeEndFixed;
            set
            {
                _rangeEndFixed = value;
                Invalidate();
            }

        }

        [Description("Indicates whether RangeStart can be larger than RangeEnd.")]
        [DefaultValue(false)]
        public bool RangeCrossingEnabled { get; set; }

        [Description("Indicates how RangeStart and RangeEnd will be connected.")]
        [DefaultValue(RangeBoundariesConnection.Inner)]
        public RangeBoundariesConnection RangeBoundariesConnection { get; set; }

        [DefaultValue(true)]
        public bool ShowRangeStart
        {
            get => _showRangeStart;
            set
            {
                // Hiding the picker also locks it against dragging. Showing it again does not
                // unlock it.
                if (!value)
                {
                    RangeStartFixed = true;
                }
                _showRangeStart = value;
                Invalidate();
            }
        }

        [DefaultValue(true)]
        public bool ShowRangeEnd
        {
            get => _showRangeEnd;
            set
            {
                if (!value)
                {
                    RangeEndFixed = true;
                }
                _showRangeEnd = value;
                Invalidate();
            }
        }
        #endregion Properties

        #region Events
        [Description("Fired when RangeStart or RangeEnd is changed.")]
        public event EventHandler RangeChanged;

        [Description("Fired when Value is changed.")]
        public event EventHandler ValueChanged;

        /// <summary>
        /// Raised at MouseUp only if Value differs from its value at MouseDown.
        /// </summary>
        [Description("Fired when Value is changed and mouse left button is released.")]
        public event EventHandler ValueChangedOnMouseUp;

        /// <summary>
        /// Raised for every arrow key-down the control handles, even when Value is already at Min
        /// or Max and does not change.
        /// </summary>
        [Description("Fired when Value is changed and modification key is pressed.")]
        public event EventHandler ValueChangedOnKeyPressed;

        /// <summary>
        /// Raised from PreFilterMessage on the first key-up anywhere in the application after an
        /// arrow key-down was handled here.
        /// </summary>
        [Description("Fired when Value is changed and modification key is released.")]
        public event EventHandler ValueChangedOnKeyUp;
        #endregion Events

        public RangeSlider()
        {
            AutoScaleMode = AutoScaleMode.Font;
            // Registers this control with the application-wide filter; Dispose removes it.
            Application.AddMessageFilter(this);

            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            // Double buffering together with AllPaintingInWmPaint reduces flicker while dragging.
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

            // With an 8x21 size, the thumb has a flat top from x = -4 to 4 and vertical sides down
            // to y = 16 (21 * 4 / 5 in integers). Its tip is at (0, 21), so it points down.
            _pickerSize = new Size(8, 21);
            _pickerPath.AddPolygon(new[]
                                       {
                                           new Point(-_pickerSize.Width / 2, 0),
                                           new Point(_pickerSize.Width / 2, 0),
                                           new Point(_pickerSize.Width / 2, _pickerSize.Height * 4 / 5),
                                           new Point(0, _pickerSize.Height),
                                           new Point(-_pickerSize.Width / 2, _pickerSize.Height * 4 / 5)
                                       });

            // Upward triangle with its apex at (0, -4) and its base from -4 to 4 at y = 4; it is 8
            // px wide and 8 px tall.
            _arrowPath.AddPolygon(new[]
                                      {
                                          new Point(-_pickerSize.Width / 2, _pickerSize.Width / 2), 
                                          new Point(_pickerSize.Width / 2, _pickerSize.Width / 2),
                                          new Point(0, -_pickerSize.Width / 2)
                                      });

            RegisterUiEvents();
        }

        /// <summary>
        /// Keeps the base width and uses a fixed 30 px height.
        /// </summary>
        protected override Size DefaultSize => new Size(base.DefaultSize.Width, DefaultControlHeight);

        public bool PreFilterMessage(ref Message m)
        {
            // Keys arrive with modifiers included, so only a plain arrow stored by ProcessCmdKey
            // matches here.
            if (m.Msg == WmKeyup)
            {
                switch (_lastPressedKey)
                {
                    case Keys.Down:
                    case Keys.Left:
                    case Keys.Right:
                    case Keys.Up:
                        _lastPressedKey = Keys.None;
                        ValueChangedOnKeyUp?.Invoke(this, EventArgs.Empty);
                        break;
                    default:
                        break;
                }
            }
            // Returning false lets every message continue to its normal destination.
            return false;
        }

        private void RegisterUiEvents()
        {
            Paint += RangeSlider_Paint;
            MouseDown += RangeSlider_MouseDown;
            MouseUp += RangeSlider_MouseUp;
            MouseMove += RangeSlider_MouseMove;
            MouseLeave += RangeSlider_MouseLeave;
            Resize += RangeSlider_Resize;
        }

        private void RangeSlider_MouseDown(object sender, MouseEventArgs e)
        {
            _isValueSelectionActive = true;
            // Saved so MouseUp can decide whether ValueChangedOnMouseUp should fire.
            _valueOnMouseDown = Value;
            _movingPicker = GetNearestSelectedPicker(e.Location);

            // Processing the press as a move makes a click jump the chosen picker straight to the
            // cursor.
            RangeSlider_MouseMove(sender, e);
        }

        private void RangeSlider_MouseUp(object sender, MouseEventArgs e)
        {
            if (_valueOnMouseDown != Value)
            {
                ValueChangedOnMouseUp?.Invoke(this, EventArgs.Empty);
            }

            _isValueSelectionActive = false;
        }

        private SelectedPicker GetNearestSelectedPicker(Point location)
        {
            // A direct hit on a drawn picker wins; otherwise the picker whose value is closest to
            // the clicked value is chosen.
            var pickerAtPoint = GetSelectedPicker(location);

            if (pickerAtPoint != SelectedPicker.None) return pickerAtPoint;

            var point = ConvertPxToValue(location.X - _rangeSliderRectange.Location.X);
            var valueDistance = Math.Abs(point - Value);
            var rangeMinDistance = Math.Abs(point - RangeStart);
            var rangeMaxDistance = Math.Abs(point - RangeEnd);
            var minimumDistance = Math.Min(valueDistance, Math.Min(rangeMinDistance, rangeMaxDistance));

            // Ties go to Value first, then RangeMin, then RangeMax. If the nearest boundary is
            // fixed, the result is None rather than the next nearest picker, unless RangeMax ties
            // with it and is not fixed.
            if (minimumDistance == valueDistance)
            {
                pickerAtPoint = SelectedPicker.Value;
            }
            else if (!RangeStartFixed && minimumDistance == rangeMinDistance)
            {
                pickerAtPoint = SelectedPicker.RangeMin;
            }
            else if (!RangeEndFixed && minimumDistance == rangeMaxDistance)
            {
                pickerAtPoint = SelectedPicker.RangeMax;
            }
            return pickerAtPoint;
        }

        private void RangeSlider_MouseMove(object sender, MouseEventArgs e)
        {
            var mouseOverPicker = GetSelectedPicker(e.Location);
            // Invalidate only when the hovered picker changes, so plain mouse moves cause no
            // repaint.
            if (mouseOverPicker != _selectedPicker)
            {
                _selectedPicker = mouseOverPicker;
                Invalidate();
            }

            if (!_isValueSelectionActive)
            {
                return;
            }

            // During a drag the dragged picker stays highlighted even after the cursor slides off
            // it.
            _selectedPicker = _movingPicker;

            var point = ConvertPxToValue(e.Location.X - _rangeSliderRectange.Location.X);
            switch (_movingPicker)
            {
                case SelectedPicker.Value:
                    // Clamping before the assignment keeps CheckRange from throwing when the
                    // cursor is left of or right of the track.
                    Value = Math.Min(Math.Max(point, Min), Max);
                    break;
                // The guard makes a fixed picker ignore drags; None matches no case and nothing
                // changes.
                case SelectedPicker.RangeMin when !RangeStartFixed:
                    {
                        // Without crossing, the start is dragged no further than the current end.
                        var max = RangeCrossingEnabled ? Max : RangeEnd;
                        RangeStart = Math.Min(Math.Max(point, Min), max);
                        break;
                    }
                case SelectedPicker.RangeMax when !RangeEndFixed:
                    {
                        var min = RangeCrossingEnabled ? Min : RangeStart;
                        RangeEnd = Math.Min(Math.Max(point, min), Max);
                        break;
                    }
            }
        }

        private SelectedPicker GetSelectedPicker(Point p)
        {
            var pickerType = SelectedPicker.None;
            // Precedence is value thumb, then the end picker, then the start picker, so where the
            // end and start pickers overlap the end picker is grabbed.
            if (_valuePickerBounds.Contains(p.X, p.Y))
            {
                pickerType = SelectedPicker.Value;
            }
            else if (!RangeEndFixed && _rangeEndPickerBounds.Contains(p.X, p.Y))
            {
                pickerType = SelectedPicker.RangeMax;
            }
            else if (!RangeStartFixed && _rangeStartPickerBounds.Contains(p.X, p.Y))
            {
                pickerType = SelectedPicker.RangeMin;
            }
            return pickerType;
        }

        private void RangeSlider_Resize(object sender, EventArgs e)
        {
            // The track is narrower than the client area by two picker widths plus 3 px, leaving
            // room for the picker halves at each end. Example: a 200x30 client gives a track 181
            // px wide at x = 9, y = 15 - 7 - 2 = 6, and 15 px high.
            var rangeSliderSize = new Size(ClientRectangle.Width - (_pickerSize.Width * 2 + 3), SelectionRangeHeight);

            var x = ClientRectangle.Location.X + _pickerSize.Width + 1;
            var y = (ClientRectangle.Height / 2) - (SelectionRangeHeight / 2) - ThumbHeightOffset;
            _rangeSliderRectange = new Rectangle(new Point(x, y), rangeSliderSize);

            Invalidate();
        }

        private void RangeSlider_MouseLeave(object sender, EventArgs e)
        {
            // Clears the hover highlight; an active drag sets it again on the next MouseMove.
            _selectedPicker = SelectedPicker.None;
            Invalidate();
        }

        private int ConvertValueToPx(int value)
        {
            var valueSliderRange = Max - Min;
            // Integer result truncated towards zero, and 0 whenever Max is not above Min. Example:
            // Min 0, Max 100 and a 181 px track give 50 * 181 / 100 = 90 px.
            return valueSliderRange > 0 ? ((value - Min) * _rangeSliderRectange.Width) / valueSliderRange : 0;
        }

        private int ConvertPxToValue(int px)
        {
            // Rounds to the nearest value by adding 0.5 before truncating. Example: 90 px on a 181
            // px track for 0..100 gives 49.72 + 0.5, which becomes 50. The result is not clamped,
            // so callers clamp it.
            return Min + (int)((double)(px * (Max - Min)) / _rangeSliderRectange.Width + 0.5);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Only key-down messages step the value; SYSKEYDOWN is accepted too.
            if (msg.Msg == WmKeydown
                || msg.Msg == WmSyskeydown)
            {
                var shouldRefresh = false;
                _lastPressedKey = keyData;
                switch (keyData)
                {
                    case Keys.Left:
                    case Keys.Down:
                        // Steps are clamped to Min or Max, so the Value setter never throws here.
                        // Left and Down decrease the value; Right and Up increase it.
                        Value = Value - StepSize >= Min ? Value - StepSize : Min;
                        shouldRefresh = true;
                        break;
                    case Keys.Right:
                    case Keys.Up:
                        Value = Value + StepSize <= Max ? Value + StepSize : Max;
                        shouldRefresh = true;
                        break;

                    default:
                        break;
                }
                if (shouldRefresh)
                {
                    ValueChangedOnKeyPressed?.Invoke(this, EventArgs.Empty);
                    // Returning true consumes the arrow key, so it is not also used to move focus;
                    // other keys go to the base handler.
                    return true;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _arrowPath.Dispose();
                _pickerPath.Dispose();
                _subrangeBrush.Dispose();
                _rangeForegroundBrush.Dispose();
                _rangeBackgroundBrush.Dispose();
                _sliderMarkBrush.Dispose();

                // Removes the filter added in the constructor, so later key-ups are no longer
                // routed to this control.
                Application.RemoveMessageFilter(this);
            }
            base.Dispose(disposing);
        }



        #region Painting
        private void RangeSlider_Paint(object sender, PaintEventArgs e)
        {
            // Order is the layering: background, range, subrange, border, pickers, mark, then the
            // value thumb on top.
            FillRangeSliderBackground(e.Graphics);
            PaintRange(e);

            if (ShowSubrange)
            {
                PaintSubrange(e);
            }
            PaintRangeBorder(e.Graphics);

            if (ShowRangeStart)
            {
                var isRangeMinSelected = _selectedPicker == SelectedPicker.RangeMin;
                // The recorded bounds feed hit testing; hidden pickers keep whatever bounds they
                // had from earlier paints.
                _rangeStartPickerBounds = RangeStartFixed ? PaintReadOnlyPicker(e.Graphics, RangeStart, isRangeMinSelected) : PaintMovablePicker(e.Graphics, RangeStart, isRangeMinSelected);
            }

            if (ShowRangeEnd)
            {
                var isRangeMaxSelected = _selectedPicker == SelectedPicker.RangeMax;
                _rangeEndPickerBounds = RangeEndFixed ? PaintReadOnlyPicker(e.Graphics, RangeEnd, isRangeMaxSelected) : PaintMovablePicker(e.Graphics, RangeEnd, isRangeMaxSelected);
            }

            if (SliderMark != null)
            {
                PaintMark(e.Graphics, SliderMark.Value, _sliderMarkBrush);
            }

            // The value thumb is drawn on every paint, so its bounds are always current.
            _valuePickerBounds = PaintValuePicker(e.Graphics);
        }

        private void PaintRange(PaintEventArgs e)
        {
            // Crossed Outer boundaries wrap around: for example, start 70 and end 30 on 0..100
            // fill 0..30 and 70..100. Otherwise one span is filled, and PaintRectangle reorders a
            // crossed pair.
            if (RangeStart > RangeEnd && RangeBoundariesConnection == RangeBoundariesConnection.Outer)
            {
                PaintRectangle(e.Graphics, _rangeForegroundBrush, Min, RangeEnd);
                PaintRectangle(e.Graphics, _rangeForegroundBrush, RangeStart, Max);
            }
            else
            {
                PaintRectangle(e.Graphics, _rangeForegroundBrush, RangeStart, RangeEnd);
            }
        }

        private void PaintSubrange(PaintEventArgs e)
        {
            if (SubrangeStart > SubrangeEnd && RangeBoundariesConnection == RangeBoundariesConnection.Outer)
            {
                PaintRectangle(e.Graphics, _subrangeBrush, Min, SubrangeEnd);
                PaintRectangle(e.Graphics, _subrangeBrush, SubrangeStart, Max);
            }
            else
            {
                PaintRectangle(e.Graphics, _subrangeBrush, SubrangeStart, SubrangeEnd);
            }
        }

        private void PaintRectangle(Graphics g, Brush brush, int fromValue, int toValue)
        {
            // An empty span draws nothing.
            if (fromValue == toValue)
            {
                return;
            }

            if (fromValue > toValue)
            {
                var tmp = toValue;
                toValue = fromValue;
                fromValue = tmp;
            }

            var rsLocationX = _rangeSliderRectange.Location.X;
            var rsLocationY = _rangeSliderRectange.Location.Y;

            var pixelRangeStart = ConvertValueToPx(fromValue);
            // Width is the pixel length of the span, measured by converting (span + Min), plus 1
            // px to cover the right edge. Example: 20..40 on 0..100 with a 181 px track gives a
            // start of 36 px and a width of 36 + 1 = 37 px.
            var pixelRangeWidth = ConvertValueToPx(toValue - fromValue + Min) + 1;
            var height = _rangeSliderRectange.Height;
            var rect = new Rectangle(pixelRangeStart + rsLocationX, rsLocationY, pixelRangeWidth, height);

            // A disabled control fills with the system control colour instead of the configured
            // brush.
            g.FillRectangle(Enabled ? brush : SystemBrushes.Control, rect);
        }

        private void PaintMark(Graphics g, int markValue, SolidBrush brush)
        {
            var position = ConvertValueToPx(markValue);
            var widthOffset = _rangeSliderRectange.Location.X;

            // A 3 px bar centred on the value, starting 1 px below the track top.
            g.FillRectangle(brush, position + widthOffset - 1, _rangeSliderRectange.Location.Y + 1, 3, _rangeSliderRectange.Height - 1);
        }

        private void FillRangeSliderBackground(Graphics g)
        {
            g.FillRectangle(Enabled ? _rangeBackgroundBrush : SystemBrushes.ScrollBar, _rangeSliderRectange.Location.X, _rangeSliderRectange.Location.Y, _rangeSliderRectange.Width, _rangeSliderRectange.Height);
        }

        private void PaintRangeBorder(Graphics g)
        {
            g.DrawRectangle(Enabled ? Pens.Black : SystemPens.ScrollBar, _rangeSliderRectange.Location.X, _rangeSliderRectange.Location.Y, _rangeSliderRectange.Width, _rangeSliderRectange.Height);
        }

        private RectangleF PaintReadOnlyPicker(Graphics g, int xValue, bool isSelected)
        {
            var rectOffsetX = _rangeSliderRectange.Location.X;
            var xPos = ConvertValueToPx(xValue);
            // Placing the centre 4 px below the track bottom puts the arrow's apex exactly on the
            // bottom edge and its base 8 px lower.
            var yPos = _rangeSliderRectange.Location.Y + _rangeSliderRectange.Height + _pickerSize.Width / 2;

            var pickerBrush = isSelected ? Brushes.LightGray : Brushes.Gray;
            var translationFilter = xPos + rectOffsetX;

            // The shared path is moved into place, drawn, then moved back, so the next user finds
            // it at the origin again. Bounds are taken while it is in place.
            var pickerBounds = TranslatePath(_arrowPath, translationFilter, yPos);
            FillAndDrawPath(g, _arrowPath, pickerBrush);

            TranslatePath(_arrowPath, -translationFilter, -yPos);

            // A vertical line through the track marks the exact boundary position.
            PaintLineAtPosition(g, Pens.Black, xValue);

            return pickerBounds;
        }

        private RectangleF PaintMovablePicker(Graphics g, int xValue, bool isSelected)
        {
            var xPos = ConvertValueToPx(xValue);
            var yPos = _rangeSliderRectange.Location.Y + _rangeSliderRectange.Height + _pickerSize.Width / 2;
            var pickerBrush = isSelected ? Brushes.LightGray : Brushes.Gray;
            var xOffset = _rangeSliderRectange.Location.X - _pickerSize.Width / 2;

            // Rotating right maps (x, y) to (-y, x), turning the upward triangle to point right.
            // Placed 4 px left of the position, its apex touches the position.
            RotatePathRight(_arrowPath);
            var leftPickerBounds = TranslatePath(_arrowPath, xPos + xOffset, yPos);
            FillAndDrawPath(g, _arrowPath, pickerBrush);
            TranslatePath(_arrowPath, -(xPos + xOffset), -yPos);
            // The rotation is undone after drawing so the path returns to its upward orientation.
            RotatePathLeft(_arrowPath);

            xOffset = _rangeSliderRectange.Location.X + (_pickerSize.Width / 2);

            // Rotating left maps (x, y) to (y, -x), so this arrow points left. Placed 4 px right
            // of the position, the two apexes meet at the boundary line.
            RotatePathLeft(_arrowPath);
            var rightPickerBounds = TranslatePath(_arrowPath, xPos + xOffset, yPos);
            FillAndDrawPath(g, _arrowPath, pickerBrush);
            TranslatePath(_arrowPath, -(xPos + xOffset), -yPos);
            RotatePathRight(_arrowPath);

            PaintLineAtPosition(g, Pens.Black, xValue);
            // Hit testing uses the union of both arrows.
            return RectangleF.Union(leftPickerBounds, rightPickerBounds);
        }

        private RectangleF PaintValuePicker(Graphics g)
        {
            var offsetX = _rangeSliderRectange.Location.X;
            var posX = ConvertValueToPx(Value);
            // The thumb starts 2 px above the track; with its 21 px height, its tip ends 4 px
            // below the track bottom.
            var posY = _rangeSliderRectange.Location.Y - ThumbHeightOffset;

            var pickerBrush = _selectedPicker == SelectedPicker.Value ? Brushes.LightGray : Brushes.Gray;
            // When the value sits exactly on the mark, the mark colour overrides the normal and
            // highlighted grey.
            pickerBrush = SliderMark == null || Value != SliderMark.Value ? pickerBrush : _sliderMarkBrush;

            var translationFilter = posX + offsetX;
            var pickerBounds = TranslatePath(_pickerPath, translationFilter, posY);
            FillAndDrawPath(g, _pickerPath, pickerBrush);
            TranslatePath(_pickerPath, -translationFilter, -posY);

            return pickerBounds;
        }

        private void PaintLineAtPosition(Graphics g, Pen pen, int xPosition)
        {
            // The parameter is a slider value, not a pixel, and it is converted here.
            var xPixelPosition = ConvertValueToPx(xPosition);
            var height = _rangeSliderRectange.Height;
            var xOffest = _rangeSliderRectange.Location.X;
            var yOffset = _rangeSliderRectange.Location.Y;
            g.DrawLine(Enabled ? pen : SystemPens.ScrollBar, xPixelPosition + xOffest, yOffset, xPixelPosition + xOffest, height + yOffset);
        }

        /// <summary>
        /// Changes the path in place and returns its bounds after the move; callers translate back
        /// by the negated offsets.
        /// </summary>
        private RectangleF TranslatePath(GraphicsPath path, int translateX, int translateY)
        {
            using (var translationMatrix = new Matrix())
            {
                translationMatrix.Translate(translateX, translateY);
                path.Transform(translationMatrix);
                return path.GetBounds();
            }
        }

        private void RotatePathLeft(GraphicsPath path)
        {
            using (var translationMatrix = new Matrix(0, -1, 1, 0, 0, 0))
            {
                path.Transform(translationMatrix);
            }
        }

        private void RotatePathRight(GraphicsPath path)
        {
            using (var translationMatrix = new Matrix(0, 1, -1, 0, 0, 0))
            {
                path.Transform(translationMatrix);
            }
        }

        private void FillAndDrawPath(Graphics g, GraphicsPath path, Brush fillBrush)
        {
            // Antialiasing is switched on only for the picker shapes and then restored, so
            // rectangles and lines keep the caller's mode.
            var oldMode = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.HighQuality;
            g.FillPath(Enabled ? fillBrush : SystemBrushes.ControlLight, path);
            g.DrawPath(Enabled ? Pens.Black : SystemPens.ScrollBar, path);
            g.SmoothingMode = oldMode;
        }
        #endregion Painting

        /// <summary>
        /// None means no picker is hovered or dragged; the other members name the value thumb and
        /// the two range boundaries.
        /// </summary>
        private enum SelectedPicker
        {
            None,
            Value,
            RangeMin,
            RangeMax
        }
    }
}
