/*
 * Lists the keys a presenter can react to. The numeric values match the Windows virtual-key codes
 * for the same keys (Back 8, Enter 13, Escape 27, Left 37). The function keys run consecutively,
 * so Fn has the value 111 + n: F1 is 112 and F24 is 135.
 */
namespace EvraRen.Domain.DataTypes
{
    public enum PresenterKeyCode
    {
        Back = 8,
        Tab = 9,
        Enter = 13,
        Pause = 19,
        Escape = 27,
        Space = 32,
        PageUp = 33,
        PageDown = 34,
        End = 35,
        Home = 36,
        Left = 37,
        Up = 38,
        Right = 39,
        Down = 40,
        PrintScreen = 44,
        Insert = 45,
        Delete = 46,
        F1 = 112,
        F2 = 113,
        F3 = 114,
        F4 = 115,
        F5 = 116,
        F6 = 117,
        F7 = 118,
        F8 = 119,
        F9 = 120,
        F10 = 121,
        F11 = 122,
        F12 = 123,
        F13 = 124,
        F14 = 125,
        F15 = 126,
        F16 = 127,
        F17 = 128,
        F18 = 129,
        F19 = 130,
        F20 = 131,
        F21 = 132,
        F22 = 133,
        F23 = 134,
        F24 = 135
    }
}
