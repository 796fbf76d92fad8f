namespace EvraRen.Utilities
{
  /// <summary>
  /// Simple class for .vtp file
  /// </summary>
  public struct VtkPoint
  {
    public float X;
    public float Y;
    public float Z;

    public bool IsEmpty
    {
      get
      {
        // The origin counts as empty, so a real point at (0,0,0) cannot be told apart from an
        // unset one.
        return X == 0 && Y == 0 && Z == 0;
      }
    }
  }
}
