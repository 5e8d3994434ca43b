// Stand-in for Microsoft.WindowsCE.Forms: the handheld keypad's input mode. A desktop keyboard
// has no input modes, so setting one changes nothing.
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
    public enum InputMode { Numeric }

    public static class InputModeEditor
    {
        public static void SetInputMode(Control control, InputMode mode)
        {
        }
    }
}
