/*
 * Paints menu strips and context menus in the colors of the shared
 * ColorSetupFactory.CurrentColorSettings through two ToolStripProfessionalRenderer subclasses, one
 * for top menu bars and one for context menus. Every override reads CurrentColorSettings at paint
 * time, so swapping the theme and repainting restyles the menus without creating new renderers,
 * but CurrentColorSettings must be non-null before any strip using them paints. Item backgrounds
 * branch on whether the item sits on a drop-down, is hovered or is pressed, and unselected
 * drop-down items also get their own color and icon properties pushed onto them. Text, check marks
 * and images are drawn here directly instead of by the base renderer. SetTopMenu in
 * ColorSetupFactory assigns the top-menu renderer to every MenuStrip it styles.
 */
using System.Drawing;
using System.Windows.Forms;
using FontMercury.Sharp;
using EvraRen.UI.Controls.ColorSetup;

namespace EvraRen.UI.Controls.ColorSetup
{
    public static partial class ColorSetupFactory
    {
        /// <summary>
        /// custom renderer udaten (VAZNO)
        /// </summary>
        public class CustomToolStripMenuRenderer : ToolStripProfessionalRenderer
        {
            /// <summary>
            /// Covers the left image margin column of a drop-down with the top toolstrip
            /// background, so the margin matches the item fills below instead of showing the
            /// professional renderer's gradient.
            /// </summary>
            protected override void OnRenderImageMargin(ToolStripRenderEventArgs e)
            {
                // Color.FromArgb(int) unpacks a 32-bit ARGB value, so the setting holds alpha in
                // its top byte; the using block disposes the brush once the fill is done.
                using (SolidBrush brush = new SolidBrush(Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ToolStripTopBackColor)))
                {
                    e.Graphics.FillRectangle(brush, e.AffectedBounds);
                }
            }
            /// <summary>
            /// Chooses between four cases in order: any item on a drop-down (selected or not), a
            /// hovered top-level item, a pressed top-level item, and everything else, which goes to
            /// the base renderer.
            /// </summary>
            protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
            {
                // controlling the background color of menu items
                if (e.Item.IsOnDropDown) // we are on a drop down
                {
                    // Resets the whole drop-down's BackColor each time one of its items paints, so
                    // the strip behind the items follows the theme even after a theme switch.
                    e.ToolStrip.BackColor = Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ToolStripTopBackColor);
                    // The rectangle starts at 0,0 because item render events draw in the item's
                    // own coordinates; a selected drop-down item gets the active tab color with a
                    // black outline.
                    if (e.Item.Selected) // if we are selcted 
                    {
                        // Fill the selected item with MenuItemSelected color
                        Rectangle bounds = new Rectangle(0, 0, e.Item.Width, e.Item.Height);
                        using (SolidBrush b = new SolidBrush(Color.FromArgb(ColorSetupFactory.CurrentColorSettings.TabControlBrushActive)))
                        {
                            e.Graphics.FillRectangle(b, bounds);
                        }
                        e.Graphics.DrawRectangle(Pens.Black, bounds);
                    }
                    else
                    {
                        // Fill the selected item with NOT MenuItemSelected color
                        Rectangle bounds = new Rectangle(0, 0, e.Item.Width, e.Item.Height);
                        // An unselected drop-down item is filled with the strip background, so it
                        // blends into the drop-down instead of showing the base highlight.
                        using (SolidBrush b = new SolidBrush(Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ToolStripTopBackColor)))
                        {
                            e.Graphics.FillRectangle(b, bounds);
                        }
                        e.Graphics.DrawRectangle(Pens.Transparent, bounds);
                        // Icon menu items get their icon size, icon color, colors and drop-down
                        // color reapplied on every paint; ImageScaling None keeps the glyph at
                        // IconSize instead of scaling it to the strip's image size.
                        if (e.Item is IconMenuItem)
                        {
                            //IconDetails
                            ((IconMenuItem)e.Item).ImageScaling = ToolStripItemImageScaling.None;
                            ((IconMenuItem)e.Item).IconSize = ColorSetupFactory.CurrentColorSettings.MenuTopIconSize;
                            ((IconMenuItem)e.Item).IconColor = Color.FromArgb(ColorSetupFactory.CurrentColorSettings.MenuTopIconColor);
                            ((IconMenuItem)e.Item).BackColor = Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ToolStripTopBackColor);
                            ((IconMenuItem)e.Item).DropDown.BackColor = Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ToolStripTopBackColor);
                            ///IMPORTANT
                            ((IconMenuItem)e.Item).ForeColor = Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ToolStripTopForeColor);
                        }
                        else
                        {
                            // Items that are not IconMenuItem only get their BackColor, plus the
                            // BackColor of their drop-down when they are IconToolStripButton, so
                            // nested menus match the parent.
                            e.Item.BackColor = Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ToolStripTopBackColor);
                            if (e.Item is IconToolStripButton)
                            {
                                ((IconToolStripButton)e.Item).DropDown.BackColor = Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ToolStripTopBackColor);
                            }
                        }
                    }
                }
                else if (e.Item.Selected && !e.Item.Pressed)
                {
                    // we are hovering an item on a menustrip
                    Rectangle bounds = new Rectangle(0, 0, e.Item.Width, e.Item.Height);
                    // The outline rectangle has the same size as the fill, so the black border
                    // traces the edge of the hovered item.
                    Rectangle filler = new Rectangle(0, 0, e.Item.Width, e.Item.Height);
                    // Hover on the top bar uses the active tab indicator color, which is a
                    // different setting from the one used for a selected drop-down item.
                    using (SolidBrush b = new SolidBrush(Color.FromArgb(ColorSetupFactory.CurrentColorSettings.TabControlBrushActiveIndicator)))
                    {
                        e.Graphics.FillRectangle(b, bounds);
                    }
                    e.Graphics.DrawRectangle(Pens.Black, filler);
                }
                else if (e.Item.Pressed)
                {
                    // we are pressing on a menu strip
                    Rectangle bounds = new Rectangle(0, 0, e.Item.Width, e.Item.Height + 2); //2px padding
                    // Both rectangles are 2 pixels taller than the item; for a 24-pixel item the
                    // pressed fill covers 26 rows.
                    Rectangle filler = new Rectangle(0, 0, e.Item.Width, e.Item.Height + 2);
                    using (SolidBrush b = new SolidBrush(Color.FromArgb(ColorSetupFactory.CurrentColorSettings.MenuTopBackColorSelected)))
                    {
                        e.Graphics.FillRectangle(b, bounds);
                    }
                    e.Graphics.DrawRectangle(Pens.Black, filler);
                }
                else
                {
                    // Top-level items that are neither hovered nor pressed keep the base
                    // professional background.
                    base.OnRenderMenuItemBackground(e);
                }
            }
            /// <summary>
            /// Fills the whole image rectangle, then a copy inset by one pixel on every side, then
            /// draws the check image on top; a 16x16 rectangle at (4,3) gives an inner fill of
            /// 14x14 at (5,4). Both brushes use MenuTopBackColorSelected here, so the two fills
            /// show as one square.
            /// </summary>
            protected override void OnRenderItemCheck(ToolStripItemImageRenderEventArgs e)
            {
                // Get the rectangle where the image will be drawn
                Rectangle iconRect = e.ImageRectangle;
                // Shrink the filling rectangle inside the image slightly
                Rectangle fillRect = Rectangle.Inflate(iconRect, -1, -1);
                // Fill the interior and then draw the image
                using (SolidBrush fillBrush = new SolidBrush(Color.FromArgb(ColorSetupFactory.CurrentColorSettings.MenuTopBackColorSelected)))
                using (SolidBrush fillBrush1 = new SolidBrush(Color.FromArgb(ColorSetupFactory.CurrentColorSettings.MenuTopBackColorSelected)))
                {
                    e.Graphics.FillRectangle(fillBrush, iconRect);
                    e.Graphics.FillRectangle(fillBrush1, fillRect);
                    // The check image is stretched into ImageRectangle rather than drawn at its
                    // own size.
                    e.Graphics.DrawImage(e.Image, iconRect);
                }
            }
            /// <summary>
            /// Only enabled items whose text color is still one of three system defaults are
            /// recolored, so an item given its own ForeColor keeps it; disabled items always get
            /// the disabled color.
            /// </summary>
            protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
            {
                if (e.Item.Enabled)//Enabled item
                {
                    //TextColor have to be SystemColors
                    if (e.TextColor == SystemColors.MenuText || e.TextColor == SystemColors.HighlightText || e.TextColor == SystemColors.ControlText)
                    {
                        e.TextColor = Color.FromArgb(ColorSetupFactory.CurrentColorSettings.MenuTopForeColor);
                    }
                }
                else
                {
                    e.TextColor = Color.FromArgb(ColorSetupFactory.CurrentColorSettings.MenuTopForeColorDisabled);
                }
                // A new Font is built from the top-menu family and size on every text paint and
                // replaces the item's font for this draw.
                e.TextFont = new Font(ColorSetupFactory.CurrentColorSettings.MenuTopFontFamily, ColorSetupFactory.CurrentColorSettings.MenuTopFontSize);
                // TextRenderer draws with GDI using the item's own TextFormat flags, and the base
                // text renderer is not called.
                TextRenderer.DrawText(e.Graphics, e.Text, e.TextFont, e.TextRectangle, e.TextColor, e.TextFormat);
            }
            /// <summary>
            /// A non-null image is stretched into ImageRectangle; items without one go to the base
            /// renderer.
            /// </summary>
            protected override void OnRenderItemImage(ToolStripItemImageRenderEventArgs e)
            {
                if (e.Image != null)
                {
                    e.Graphics.DrawImage(e.Image, e.ImageRectangle);
                }
                else
                {
                    base.OnRenderItemImage(e);
                }
            }
        }
        /// <summary>
        /// Uses the same case structure as the top-menu renderer but with the ContextMenu colors:
        /// hover on a non-drop-down item uses the selected color, pressing uses its own pressed
        /// color, and items get no icon size or icon color changes.
        /// </summary>
        public class CustomContextMenuRenderer: ToolStripProfessionalRenderer
        {
            /// <summary>
            /// Gives the image margin the context-menu background so it matches the unselected item
            /// fills.
            /// </summary>
            protected override void OnRenderImageMargin(ToolStripRenderEventArgs e)
            {
                using (SolidBrush brush = new SolidBrush(Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ContextMenuBackColor)))
                {
                    e.Graphics.FillRectangle(brush, e.AffectedBounds);
                }
            }
            protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
            {
                // controlling the background color of menu items
                if (e.Item.IsOnDropDown) // we are on a drop down
                {
                    // Forces the drop-down surface to the context-menu background on each item
                    // paint, as the top-menu renderer does with its own color.
                    e.ToolStrip.BackColor = Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ContextMenuBackColor);
                    if (e.Item.Selected) // if we are selcted 
                    {
                        // Fill the selected item with MenuItemSelected color
                        Rectangle bounds = new Rectangle(0, 0, e.Item.Width, e.Item.Height);
                        using (SolidBrush b = new SolidBrush(Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ContextMenuBackColorSelected)))
                        {
                            e.Graphics.FillRectangle(b, bounds);
                        }
                        e.Graphics.DrawRectangle(Pens.Black, bounds);
                    }
                    else
                    {
                        // Fill the selected item with NOT MenuItemSelected color
                        Rectangle bounds = new Rectangle(0, 0, e.Item.Width, e.Item.Height);
                        using (SolidBrush b = new SolidBrush(Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ContextMenuBackColor)))
                        {
                            e.Graphics.FillRectangle(b, bounds);
                        }
                        e.Graphics.DrawRectangle(Pens.Transparent, bounds);
                        // Icon menu items get their scaling, colors and drop-down color here;
                        // IconSize and IconColor are left as the items already have them.
                        if (e.Item is IconMenuItem)
                        {
                            //IconDetails
                            ((IconMenuItem)e.Item).ImageScaling = ToolStripItemImageScaling.None;
                            ((IconMenuItem)e.Item).BackColor = Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ContextMenuBackColor);
                            ((IconMenuItem)e.Item).DropDown.BackColor = Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ContextMenuBackColor);
                            ///IMPORTANT
                            ((IconMenuItem)e.Item).ForeColor = Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ContextMenuForeColor);
                        }
                        else
                        {
                            e.Item.BackColor = Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ContextMenuBackColor);
                            if (e.Item is IconToolStripButton)
                            {
                                ((IconToolStripButton)e.Item).DropDown.BackColor = Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ContextMenuBackColor);
                            }
                        }
                    }
                }
                else if (e.Item.Selected && !e.Item.Pressed)
                {
                    // we are hovering an item on a menustrip
                    Rectangle bounds = new Rectangle(0, 0, e.Item.Width, e.Item.Height);
                    Rectangle filler = new Rectangle(0, 0, e.Item.Width, e.Item.Height);
                    // Hover on a top-level item uses the same selected color as a selected
                    // drop-down item, unlike the top-menu renderer, which uses two different
                    // settings.
                    using (SolidBrush b = new SolidBrush(Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ContextMenuBackColorSelected)))
                    {
                        e.Graphics.FillRectangle(b, bounds);
                    }
                    e.Graphics.DrawRectangle(Pens.Black, filler);
                }
                else if (e.Item.Pressed)
                {
                    // we are pressing on a menu strip
                    Rectangle bounds = new Rectangle(0, 0, e.Item.Width, e.Item.Height + 2); //2px padding
                    Rectangle filler = new Rectangle(0, 0, e.Item.Width, e.Item.Height + 2);
                    // Pressing uses ContextMenuBackColorPressed over a rectangle 2 pixels taller
                    // than the item.
                    using (SolidBrush b = new SolidBrush(Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ContextMenuBackColorPressed)))
                    {
                        e.Graphics.FillRectangle(b, bounds);
                    }
                    e.Graphics.DrawRectangle(Pens.Black, filler);
                }
                else
                {
                    base.OnRenderMenuItemBackground(e);
                }
            }
            /// <summary>
            /// Paints a one-pixel frame around the check mark: the outer square uses the disabled
            /// background and the inset square the selected background; a 16x16 rectangle gives a
            /// 14x14 inner fill with one pixel of the outer color on each side.
            /// </summary>
            protected override void OnRenderItemCheck(ToolStripItemImageRenderEventArgs e)
            {
                // Get the rectangle where the image will be drawn
                Rectangle iconRect = e.ImageRectangle;
                // Shrink the filling rectangle inside the image slightly
                Rectangle fillRect = Rectangle.Inflate(iconRect, -1, -1);
                // Fill the interior and then draw the image
                using (SolidBrush fillBrush = new SolidBrush(Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ContextMenuBackColorDisabled)))
                using (SolidBrush fillBrush1 = new SolidBrush(Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ContextMenuBackColorSelected)))
                {
                    e.Graphics.FillRectangle(fillBrush, iconRect);
                    e.Graphics.FillRectangle(fillBrush1, fillRect);
                    e.Graphics.DrawImage(e.Image, iconRect);
                }
            }
            /// <summary>
            /// Keeps the item's own TextFont, unlike the top-menu renderer; only the text color is
            /// themed.
            /// </summary>
            protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
            {
                // As in the top-menu renderer, enabled items are recolored only when their text
                // color is still a system default, and disabled items always get the disabled
                // color.
                if (e.Item.Enabled)//Enabled item
                {
                    //TextColor have to be SystemColors
                    if (e.TextColor == SystemColors.MenuText || e.TextColor == SystemColors.HighlightText || e.TextColor == SystemColors.ControlText)
                    {
                        e.TextColor = Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ContextMenuForeColor);
                    }
                }
                else
                {
                    e.TextColor = Color.FromArgb(ColorSetupFactory.CurrentColorSettings.ContextMenuForeColorDisabled);
                }
                TextRenderer.DrawText(e.Graphics, e.Text, e.TextFont, e.TextRectangle, e.TextColor, e.TextFormat);
            }
            /// <summary>
            /// Draws a present image stretched to ImageRectangle and leaves items without an image
            /// to the base renderer.
            /// </summary>
            protected override void OnRenderItemImage(ToolStripItemImageRenderEventArgs e)
            {
                if (e.Image != null)
                {
                    e.Graphics.DrawImage(e.Image, e.ImageRectangle);
                }
                else
                {
                    base.OnRenderItemImage(e);
                }
            }
        }
    }
}
