/*
 * An empty user control that only runs its designer setup.
 */
using System.Windows.Forms;

namespace EvraRen.UI.Panels.TestControl
{
  public partial class BasicParameters : UserControl
  {
    public BasicParameters()
    {
      InitializeComponent();
    }
  }
}
