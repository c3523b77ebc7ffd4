/*
 * A MenuStrip that acts on the first click even while its window is inactive.
 */
using System.Windows.Forms;

namespace Solbetec.Windows.Forms
{
    public class MenuStripX : MenuStrip
    {
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            const int WM_MOUSEACTIVATE = 0x0021;
            const int MA_ACTIVATE = 1;
            const int MA_ACTIVATEANDEAT = 2;

            if (m.Msg == WM_MOUSEACTIVATE)
            {
                // MA_ACTIVATEANDEAT activates the window and discards the click; MA_ACTIVATE
                // activates it and lets the click reach the menu.
                if (m.Result == new System.IntPtr(MA_ACTIVATEANDEAT))
                    m.Result = new System.IntPtr(MA_ACTIVATE);
            }
        }
    }
}
