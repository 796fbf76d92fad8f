/*
 * Turns clicks on the calculator buttons into events and does no calculating itself. The
 * constructor builds the controls, then wires each button to raise CalculatorClick with a token
 * type and its insertion text, or UndoClick for the undo button. Subscribers receive only the
 * token and decide how to insert it, so behaviour depends entirely on who listens.
 */
using System;
using System.Windows.Forms;
using EvraRen.UI.Controls.ColorSetup;

namespace EvraRen.UI.Panels
{
    public partial class SeriesCalculatorPanel : UserControl
    {
        public SeriesCalculatorPanel()
        {
            // Must run first: it creates every button field that RegisterEventHandlers subscribes
            // to, so reversing the order would throw a NullReferenceException.
            InitializeComponent();

            RegisterEventHandlers();

            // Runs last so the colour settings reach the whole control tree that
            // InitializeComponent has just built.
            ColorSetupFactory.SetControlColorSettings(this);
        }

        /// <summary>
        /// Each lambda ignores its own sender and arguments and raises the panel's event with this
        /// panel as sender, so subscribers never see which button was clicked. Handlers hang on
        /// MouseClick rather than Click, so pressing a focused button with Enter or Space raises
        /// nothing.
        /// </summary>
        private void RegisterEventHandlers()
        {
            // Operator text carries its own spaces, such as " + ", so a subscriber that inserts it
            // verbatim gets a spaced expression. Function and constant names carry no spaces. The
            // ?. means a click with no subscriber simply does nothing.
            _opAdd.MouseClick += (s, e) => { CalculatorClick?.Invoke(this, new CalculatorClickEventArgs(CalculatorTokenType.Operation, " + ")); };
            _opSub.MouseClick += (s, e) => { CalculatorClick?.Invoke(this, new CalculatorClickEventArgs(CalculatorTokenType.Operation, " - ")); };
            _opMul.MouseClick += (s, e) => { CalculatorClick?.Invoke(this, new CalculatorClickEventArgs(CalculatorTokenType.Operation, " * ")); };
            _opDiv.MouseClick += (s, e) => { CalculatorClick?.Invoke(this, new CalculatorClickEventArgs(CalculatorTokenType.Operation, " / ")); };
            // using "_e" because "e" is already used as event variable name below
            _e.MouseClick += (s, e) => { CalculatorClick?.Invoke(this, new CalculatorClickEventArgs(CalculatorTokenType.Constant, "e")); };
            _pi.MouseClick += (s, e) => { CalculatorClick?.Invoke(this, new CalculatorClickEventArgs(CalculatorTokenType.Constant, "pi")); };
            _abs.MouseClick += (s, e) => { CalculatorClick?.Invoke(this, new CalculatorClickEventArgs(CalculatorTokenType.Function, "abs")); };
            _acos.MouseClick += (s, e) => { CalculatorClick?.Invoke(this, new CalculatorClickEventArgs(CalculatorTokenType.Function, "acos")); };
            _asin.MouseClick += (s, e) => { CalculatorClick?.Invoke(this, new CalculatorClickEventArgs(CalculatorTokenType.Function, "asin")); };
            _atan.MouseClick += (s, e) => { CalculatorClick?.Invoke(this, new CalculatorClickEventArgs(CalculatorTokenType.Function, "atan")); };
            _atan2.MouseClick += (s, e) => { CalculatorClick?.Invoke(this, new CalculatorClickEventArgs(CalculatorTokenType.Function, "atan2")); };
            _ceiling.MouseClick += (s, e) => { CalculatorClick?.Invoke(this, new CalculatorClickEventArgs(CalculatorTokenType.Function, "ceiling")); };
            _cos.MouseClick += (s, e) => { CalculatorClick?.Invoke(this, new CalculatorClickEventArgs(CalculatorTokenType.Function, "cos")); };
            _cosh.MouseClick += (s, e) => { CalculatorClick?.Invoke(this, new CalculatorClickEventArgs(CalculatorTokenType.Function, "cosh")); };
            _exp.MouseClick += (s, e) => { CalculatorClick?.Invoke(this, new CalculatorClickEventArgs(CalculatorTokenType.Function, "exp")); };
            _floor.MouseClick += (s, e) => { CalculatorClick?.Invoke(this, new CalculatorClickEventArgs(CalculatorTokenType.Function, "floor")); };
            _log.MouseClick += (s, e) => { CalculatorClick?.Invoke(this, new CalculatorClickEventArgs(CalculatorTokenType.Function, "log")); };
            _log10.MouseClick += (s, e) => { CalculatorClick?.Invoke(this, new CalculatorClickEventArgs(CalculatorTokenType.Function, "log10")); };
            _max.MouseClick += (s, e) => { CalculatorClick?.Invoke(this, new CalculatorClickEventArgs(CalculatorTokenType.Function, "max")); };
            _min.MouseClick += (s, e) => { CalculatorClick?.Invoke(this, new CalculatorClickEventArgs(CalculatorTokenType.Function, "min")); };
            _pow.MouseClick += (s, e) => { CalculatorClick?.Invoke(this, new CalculatorClickEventArgs(CalculatorTokenType.Function, "pow")); };
            _round.MouseClick += (s, e) => { CalculatorClick?.Invoke(this, new CalculatorClickEventArgs(CalculatorTokenType.Function, "round")); };
            _sign.MouseClick += (s, e) => { CalculatorClick?.Invoke(this, new CalculatorClickEventArgs(CalculatorTokenType.Function, "sign")); };
            _sin.MouseClick += (s, e) => { CalculatorClick?.Invoke(this, new CalculatorClickEventArgs(CalculatorTokenType.Function, "sin")); };
            _sinh.MouseClick += (s, e) => { CalculatorClick?.Invoke(this, new CalculatorClickEventArgs(CalculatorTokenType.Function, "sinh")); };
            _sqrt.MouseClick += (s, e) => { CalculatorClick?.Invoke(this, new CalculatorClickEventArgs(CalculatorTokenType.Function, "sqrt")); };
            _tan.MouseClick += (s, e) => { CalculatorClick?.Invoke(this, new CalculatorClickEventArgs(CalculatorTokenType.Function, "tan")); };
            _tanh.MouseClick += (s, e) => { CalculatorClick?.Invoke(this, new CalculatorClickEventArgs(CalculatorTokenType.Function, "tanh")); };
            _truncate.MouseClick += (s, e) => { CalculatorClick?.Invoke(this, new CalculatorClickEventArgs(CalculatorTokenType.Function, "truncate")); };
            // Sent as a Constant with its argument already filled in as 0, not as a Function, so
            // it arrives as a complete term.
            _previous.MouseClick += (s, e) => { CalculatorClick?.Invoke(this, new CalculatorClickEventArgs(CalculatorTokenType.Constant, "previous(0)")); };
            // The label is average, but the token sent is the shorter name avg.
            _average.MouseClick += (s, e) => { CalculatorClick?.Invoke(this, new CalculatorClickEventArgs(CalculatorTokenType.Function, "avg")); };
            // Parentheses reuse the Function token type with empty text rather than having a type
            // of their own, so a subscriber sees them as a function with no name.
            _parentheses.MouseClick += (s, e) => { CalculatorClick?.Invoke(this, new CalculatorClickEventArgs(CalculatorTokenType.Function, string.Empty)); };
            // Undo goes out through a separate event with no token, so CalculatorClick subscribers
            // never see it.
            _undo.MouseClick += (s, e) => { UndoClick?.Invoke(this, EventArgs.Empty); };
        }

        /// <summary>
        /// Raised on the UI thread from the click handlers. The CalculatorClickEventArgs carry the
        /// token type and its text.
        /// </summary>
        public event EventHandler<CalculatorClickEventArgs> CalculatorClick;
        /// <summary>
        /// Carries no data: the subscriber decides what is undone.
        /// </summary>
        public event EventHandler UndoClick;
    }
}
