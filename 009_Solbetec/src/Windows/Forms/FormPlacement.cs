/*
 * Captures a form's normal bounds and window state and later puts them back on a form. FromForm
 * records the placement and ToForm applies it. FormPlacementSettings creates these objects and
 * stores them through XmlSettingsSerializer.
 */
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Solbetec.Windows.Forms
{
    [Obfuscation(Exclude=true,ApplyToMembers=true)]
    public class FormPlacement
    {
        public Rectangle Rectangle { get { return _rectangle; } set { _rectangle = value; } }
        public FormWindowState WindowState { get { return _windowState; } set { _windowState = value; } }
        private Rectangle _rectangle = Rectangle.Empty;
        private FormWindowState _windowState;

        public FormPlacement()
        {
        }

        public void ToForm(Form form)
        {
            // Restores only a non-empty rectangle that overlaps the working area of at least one
            // screen; otherwise, for example after a monitor is removed, Windows picks the
            // location.
            if (this.Rectangle != Rectangle.Empty && this.IsVisibleOnAnyScreen(this.Rectangle))
            {
                form.StartPosition =  FormStartPosition.Manual;
                // Only resizable or borderless forms take the stored size; other border styles
                // keep their own size and take only the location.
                if (form.FormBorderStyle== FormBorderStyle.Sizable
                 || form.FormBorderStyle== FormBorderStyle.SizableToolWindow
                 || form.FormBorderStyle== FormBorderStyle.None)
                {
                    form.DesktopBounds = this.Rectangle;
                }
                form.WindowState = this.WindowState;
                form.Location = this.Rectangle.Location;
            }
            else
            {
                form.StartPosition = FormStartPosition.WindowsDefaultLocation;
            }
        }

        private bool IsVisibleOnAnyScreen(Rectangle rect)
        {
            foreach (Screen screen in Screen.AllScreens)
            {
                if (!screen.WorkingArea.IntersectsWith(rect))
                    continue;

                return true;
            }
            return false;
        }

        public void FromForm(Form form)
        {
            this.Rectangle = new Rectangle(form.Location, form.Size);
            // A minimized form is recorded as Normal, so a restored form never starts minimized.
            this.WindowState = form.WindowState == FormWindowState.Minimized ? FormWindowState.Normal : form.WindowState;
            switch (form.WindowState)
            {
                case FormWindowState.Normal:
                    break;
                case FormWindowState.Maximized:
                case FormWindowState.Minimized:
                    // For a maximized or minimized form, RestoreBounds gives the normal-state
                    // rectangle, so a restored maximized form still has a proper size to return
                    // to.
                    this.Rectangle = form.RestoreBounds;
                    break;
            }
        }
    }
}
