/*
 * Places forms within the primary screen's working area, which is read once when the class is
 * first used. Main and centered windows are placed horizontally centered. Scene windows cascade up
 * and to the right from the bottom-left corner. Positions queued through ReuseSceneWindowPosition
 * are used first, in order. ResetSceneWindowCounter clears the queue and the cascade.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace EvraRen.UI.Controls
{
    /// <summary>
    /// Utility class for determining window placements.
    /// </summary>
    public static class WindowLayoutEngine
    {
        /// <summary>
        /// Read once, so later changes to the screen or taskbar are not picked up.
        /// </summary>
        private static readonly Rectangle Area = Screen.PrimaryScreen.WorkingArea;

        private static readonly Queue<Point> StoredSceneWindowPositions = new Queue<Point>();

        private static int _sceneWindowCount;

        public static void PlaceMainWindow(Form window)
        {
            // Example: a working area at left 0 with width 1920 and a 1000-wide window gives x =
            // 460.
            var x = Area.Left + (Area.Width - window.Width) / 2;
            var y = Area.Top;
            window.Location = new Point(x, y);
            window.StartPosition = FormStartPosition.Manual;
        }

        public static void PlaceSceneWindow(Form window)
        {
            int x;
            int y;
            
            // A queued position takes priority over the cascade, but the counter still increments,
            // so later computed positions keep stepping onward.
            if (StoredSceneWindowPositions.Count > 0)
            {
                var nextStoredSceneWindowPosition = StoredSceneWindowPositions.Dequeue();
                x = nextStoredSceneWindowPosition.X;
                y = nextStoredSceneWindowPosition.Y;
            }
            else
            {
                // Example: a 600x400 window, working-area bottom 1040, title bar 30 and count 2
                // give x = Left+400 and y = 1040-400-60 = 580.
                x = Area.Left + (window.Width/3)*_sceneWindowCount;
                y = Area.Bottom - window.Height - (_sceneWindowCount*GetTitleBarHeight(window));
            }

            _sceneWindowCount++;
            window.Location = new Point(x, y);
            window.StartPosition = FormStartPosition.Manual;
        }

        private static int GetTitleBarHeight(Form window)
        {
            // The height is the screen top of the client area minus the window top, so it includes
            // the top border.
            return window.RectangleToScreen(window.ClientRectangle).Top - window.Top;
        }

        public static void PlaceWindowToCenter(Form window)
        {
            var x = Area.Left + (Area.Width - window.Width) / 2;
            // Example: a working-area height of 1000 places the window top 300 pixels below the
            // area's top.
            var y = Area.Top + (int)(Area.Height * 0.3);
            window.Location = new Point(x, y);
            window.StartPosition = FormStartPosition.Manual;
        }

        /// <summary>
        /// Resets the scene window counter to zero.
        /// </summary>
        public static void ResetSceneWindowCounter()
        {
            StoredSceneWindowPositions.Clear();
            _sceneWindowCount = 0;
        }

        /// <summary>
        /// Stores a specific scene window position to be reused by the next scene window placement.
        /// </summary>
        /// <param name="position">Position to reuse.</param>
        public static void ReuseSceneWindowPosition(Point position)
        {
            StoredSceneWindowPositions.Enqueue(position);
        }
    }
}
