// Stand-in for AeroWizard's WizardPage (the AeroWizard library, not served): one page of a WizardControl, a panel holding the
// page's controls, with its heading (Text), the page that follows it, whether Next finishes the wizard here, whether the
// wizard passes it over, whether Back is offered, and the events raised as the wizard enters and leaves it.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace AeroWizard
{
    public class WizardPage : Panel
    {
        private WizardPage _nextPage;
        private bool _isFinishPage;
        private bool _suppress;
        private bool _allowBack = true;

        /// <summary>Raised each time the wizard shows this page.</summary>
        public event EventHandler<WizardPageInitEventArgs> Initialize;

        /// <summary>Raised when Next or Finish is pressed on this page; Cancel keeps the wizard here.</summary>
        public event EventHandler<WizardPageConfirmEventArgs> Commit;

        /// <summary>Raised when Back is pressed on this page; Cancel keeps the wizard here.</summary>
        public event EventHandler<WizardPageConfirmEventArgs> Rollback;

        /// <summary>The page that Next goes to; null for the following page of the wizard's Pages.</summary>
        public WizardPage NextPage
        {
            get => _nextPage;
            set { _nextPage = value; Owner?.UpdateButtons(); }
        }

        /// <summary>Next reads Finish on this page and ends the wizard.</summary>
        public bool IsFinishPage
        {
            get => _isFinishPage;
            set { _isFinishPage = value; Owner?.UpdateButtons(); }
        }

        /// <summary>The wizard passes this page over, going on to its NextPage.</summary>
        public bool Suppress
        {
            get => _suppress;
            set { _suppress = value; Owner?.UpdateButtons(); }
        }

        public bool AllowBack
        {
            get => _allowBack;
            set { _allowBack = value; Owner?.UpdateButtons(); }
        }

        [Browsable(true)]
        public override string Text
        {
            get => base.Text;
            set { base.Text = value; Owner?.UpdateButtons(); }
        }

        internal WizardControl Owner { get; set; }

        internal void RaiseInitialize() => Initialize?.Invoke(this, new WizardPageInitEventArgs());

        internal bool RaiseCommit() => Confirm(Commit);

        internal bool RaiseRollback() => Confirm(Rollback);

        private bool Confirm(EventHandler<WizardPageConfirmEventArgs> handler)
        {
            var e = new WizardPageConfirmEventArgs();
            handler?.Invoke(this, e);
            return !e.Cancel;
        }
    }

    public class WizardPageInitEventArgs : EventArgs
    {
    }

    public class WizardPageConfirmEventArgs : CancelEventArgs
    {
    }
}
