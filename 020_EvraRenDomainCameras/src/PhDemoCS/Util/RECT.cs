using System.Drawing;

namespace PhDemoCS.Util
{
  public struct RECT
  {
    public int Left;        // x position of upper-left corner
    public int Top;         // y position of upper-left corner
    public int Right;       // x position of lower-right corner
    public int Bottom;      // y position of lower-right corner

    public Rectangle ToRectangle()
    {
      // Corners are inclusive, so Left 10 and Right 19 give a width of 10.
      return new Rectangle(Left, Top, Right - Left + 1, Bottom - Top + 1);
    }

    public static RECT FromRectangle(Rectangle r)
    {
      RECT rect = new RECT();

      rect.Left = r.Left;
      // Rectangle.Right is exclusive, so X 10 with Width 10 gives Right 19.
      rect.Right = r.Right - 1;
      rect.Top = r.Top;
      rect.Bottom = r.Bottom - 1;

      // Edges clamp to 0, so an empty Rectangle at the origin becomes 1x1.
      if (rect.Left <= 0)
        rect.Left = 0;
      if (rect.Right <= 0)
        rect.Right = 0;
      if (rect.Top <= 0)
        rect.Top = 0;
      if (rect.Bottom <= 0)
        rect.Bottom = 0;

      return rect;
    }
  }
}
