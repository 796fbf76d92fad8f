/*
 * Holds the Win32 mouse-activation message code and the values a window procedure may return in
 * reply.
 */
namespace EvraRen.UI.Controls
{
    static class NativeConstants
    {
        public const uint WmMouseactivate = 0x21;
        public const uint MaActivate = 1;
        public const uint MaActivateandeat = 2;
        public const uint MaNoactivate = 3;
        public const uint MaNoactivateandeat = 4;
    }
}
