using System.Windows.Input;

namespace VeldaTro.Britenix.Library
{
    public static class WpfTools
    {
        /// <summary>
        /// Keys that the input window's key handler passes over: keys that carry no input of their own
        /// (Shift, Ctrl, Alt, Windows and menu keys, Caps Lock and Scroll Lock, and keys an IME or a dead key
        /// has taken, whose text comes through TextInput). NumLock is not ignored: the window shows its state.
        /// </summary>
        public static bool InputIgnoreKey(Key key)
        {
            switch (key)
            {
                case Key.None:
                case Key.LeftShift:
                case Key.RightShift:
                case Key.LeftCtrl:
                case Key.RightCtrl:
                case Key.LeftAlt:
                case Key.RightAlt:
                case Key.System:
                case Key.LWin:
                case Key.RWin:
                case Key.Apps:
                case Key.CapsLock:
                case Key.Scroll:
                case Key.ImeProcessed:
                case Key.DeadCharProcessed:
                    return true;
                default:
                    return false;
            }
        }
    }
}
