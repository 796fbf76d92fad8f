using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;

namespace EvraRen.UI.Controls.Tests
{
    [TestFixture, Apartment(ApartmentState.STA)]
    public class WindowLayoutEngineTests
    {
        [Test]
        public void SceneWindowsCascadeFromTheBottomLeftAndReuseStoredPositions()
        {
            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            using (var main = new Form { Size = new Size(400, 300) })
            using (var first = new Form { Size = new Size(600, 400) })
            using (var second = new Form { Size = new Size(600, 400) })
            using (var third = new Form { Size = new Size(600, 400) })
            {
                WindowLayoutEngine.PlaceMainWindow(main);
                Assert.That(main.Location, Is.EqualTo(new Point(area.Left + (area.Width - 400) / 2, area.Top)));
                Assert.That(main.StartPosition, Is.EqualTo(FormStartPosition.Manual));

                WindowLayoutEngine.ResetSceneWindowCounter();
                WindowLayoutEngine.PlaceSceneWindow(first);
                WindowLayoutEngine.PlaceSceneWindow(second);
                Assert.That(first.Location, Is.EqualTo(new Point(area.Left, area.Bottom - 400)));
                Assert.That(second.Left, Is.EqualTo(area.Left + 200));
                Assert.That(second.Top, Is.LessThanOrEqualTo(first.Top));

                WindowLayoutEngine.ReuseSceneWindowPosition(new Point(7, 9));
                WindowLayoutEngine.PlaceSceneWindow(third);
                Assert.That(third.Location, Is.EqualTo(new Point(7, 9)));
                WindowLayoutEngine.ResetSceneWindowCounter();
            }
        }
    }
}
