/*
 * Lets the user pick between And and Or with two radio buttons and reports each change through
 * OperatorChanged. The buttons share one panel, so WinForms keeps at most one checked. The
 * designer checks And, which makes And the starting value.
 */
using System;
using System.Windows.Forms;
using EvraRen.Domain.DataTypes.Triggers;

namespace EvraRen.UI.Controls.Triggers
{
    public partial class AndOrItem : UserControl
    {
        public AndOrItem()
        {
            this.InitializeComponent();
            this.RegisterUiEvents();
        }

        private void RegisterUiEvents()
        {
            // Switching buttons raises CheckedChanged on both the button being cleared and the one
            // being checked, so a single user switch reaches OperatorChanged subscribers twice.
            this._andBtn.CheckedChanged += (s, e) => this.OperatorChanged?.Invoke(this, EventArgs.Empty);
            this._orBtn.CheckedChanged += (s, e) => this.OperatorChanged?.Invoke(this, EventArgs.Empty);
        }

        public LogicalOperatorType Operator
        {
            get
            {
                if (this._andBtn.Checked)
                    return LogicalOperatorType.And;
                if (this._orBtn.Checked)
                    return LogicalOperatorType.Or;
                throw new InvalidOperationException();
            }
            set
            {
                switch (value)
                {
                    case LogicalOperatorType.And:
                        this._andBtn.Checked = true;
                        break;
                    case LogicalOperatorType.Or:
                        this._orBtn.Checked = true;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(value));
                }
            }
        }

        public event EventHandler OperatorChanged;
    }
}
