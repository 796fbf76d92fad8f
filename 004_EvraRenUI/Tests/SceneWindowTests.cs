using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.UI.Controls;
using NSubstitute;
using NUnit.Framework;

namespace EvraRen.UI.Tests
{
    /// <summary>
    /// The side panel of the mono scene window, its groups themed as the window shows them: the user makes the window
    /// lower and opens the Live camera group by its header; the panel scrolls to each group below it, whose header shows
    /// in full.
    /// </summary>
    public class SceneWindowTests : UiFixture
    {
        [Test]
        public void SidePanel_ScrollsToEveryGroupHeader_WithAGroupOpen()
        {
            var domain = StartDomain(10, SaveImages(Speckle(), Speckle(1)));
            var project = Track(domain.Create(Path.Combine(NewFolder(), "side.mpr"), SceneGroupConfigType.Mono));
            OpenInUi(project);
            var scene = ShowMonoScene(out _);
            scene.Height = 500;
            Application.DoEvents();

            var live = User.Find<CollapsibleGroupControl>(scene, "_liveCameraGroup");
            // The user's click on the header.
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(live.MainCheckBox, new object[] { EventArgs.Empty });
            Application.DoEvents();
            Assert.That(live.Collapsed, Is.False);

            var side = User.Find<SplitContainer>(scene, "_splitContainerMain").Panel2;
            var menu = live.Parent;
            foreach (var group in User.All<CollapsibleGroupControl>(menu).Where(g => g.Visible))
            {
                var header = group.MainCheckBox;
                Rectangle InSide() => side.RectangleToClient(header.RectangleToScreen(header.ClientRectangle));
                // The user scrolls the side panel to the header.
                side.AutoScrollPosition = new Point(0, InSide().Y - side.AutoScrollPosition.Y);
                Application.DoEvents();
                Rectangle inMenu = menu.RectangleToClient(header.RectangleToScreen(header.ClientRectangle));
                Assert.That(group.ClientRectangle.Contains(header.Bounds), group.Name + " cuts its header");
                Assert.That(menu.ClientRectangle.Contains(inMenu), group.Name + " lies outside the menu");
                Assert.That(side.ClientRectangle.Contains(InSide()), group.Name + " cannot be scrolled to");
            }
        }

        /// <summary>
        /// The user clicks Clear all in the tools of the mono scene window, whose grid area holds a drawn cross section:
        /// the section is gone.
        /// </summary>
        [Test]
        public void ToolsClearAll_RemovesTheCrossSectionsOfTheGridArea()
        {
            var domain = StartDomain(10, SaveImages(Speckle(), Speckle(1)));
            var project = Track(domain.Create(Path.Combine(NewFolder(), "sections.mpr"), SceneGroupConfigType.Mono));
            var reference = project.ProjectStorage.SceneStorages[0].CameraStorages[0].ReferenceData;
            reference.PolygonalAreaModifier.AddPolygonComponent(PrimitiveType.GridArea, new DoublePoint(50, 30), 4);
            reference.ResultingGridModifier.AddSelectedPath(PrimitiveType.GridArea, Substitute.For<ISelectedPath>());
            OpenInUi(project);
            var scene = ShowMonoScene(out _);

            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(User.Find<Button>(scene, "_clearAllBtn"), new object[] { EventArgs.Empty });
            Application.DoEvents();

            Assert.That(reference.GetGridArea().SelectedPaths, Is.Null, string.Join(" | ", User.Errors.Concat(Messages)));
        }

        /// <summary>
        /// The user clears the hide-probes box of the scene's canvas, which shows every probe: the canvas is told the
        /// probes are shown, so the box stays cleared.
        /// </summary>
        [Test]
        public void HideProbesCleared_TellsTheCanvasTheProbesAreShown()
        {
            var domain = StartDomain(10, SaveImages(Speckle(), Speckle(1)));
            OpenInUi(Track(domain.Create(Path.Combine(NewFolder(), "hidden.mpr"), SceneGroupConfigType.Mono)));
            ShowMonoScene(out var canvas);
            canvas.ClearReceivedCalls();

            // What the box's CheckedChanged calls once the user clears it.
            CanvasPresenter.Value.ShowAllProbes();

            canvas.Received().SetProbesHidden(false);
            canvas.DidNotReceive().SetProbesHidden(true);
        }
    }
}
