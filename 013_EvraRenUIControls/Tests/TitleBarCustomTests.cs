using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;

namespace EvraRen.UI.Controls.Tests
{
    [TestFixture, Apartment(ApartmentState.STA)]
    public class TitleBarCustomTests
    {
        /// <summary>
        /// A form with an icon shows its title bar, in a panel as the bar expects: its first paint shows the icon.
        /// </summary>
        [Test]
        public void TitleBarShowsTheIconOfItsFormFromTheFirstPaint()
        {
            using (var form = new Form { Text = "Title", Icon = SystemIcons.Information })
            {
                var panel = new Panel { Dock = DockStyle.Top, Height = 40 };
                var titleBar = new TitleBarCustom { Dock = DockStyle.Fill };
                panel.Controls.Add(titleBar);
                form.Controls.Add(panel);
                form.Show();
                // The bar's first paint, drawn at once (under Mono the bar repaints without end once messages are pumped).
                titleBar.Controls[0].Refresh();

                Assert.That(titleBar._iconPictureBox.Image, Is.Not.Null);
                Assert.That(titleBar._iconPictureBox.Width, Is.GreaterThan(0));
            }
        }
    }
}
