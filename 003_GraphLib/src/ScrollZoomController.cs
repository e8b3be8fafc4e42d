/*
 * A static routing point, shared by all scroll bars in the process, for wheel and arrow-key input.
 * A bar registers itself when it is scrolled: it becomes the wheel target, it is kept as the last
 * X or Y bar for arrow keys, and every other registered receiver is told it is inactive. Receivers
 * stay listed until ReleaseScroll, which also clears every field that refers to them. Commands
 * travel back to the chosen receiver through IScrollZoom.Recieve.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace GraphLib
{
    internal static class ScrollZoomController
    {
        /// <summary>
        /// The wheel target: the bar scrolled most recently on either axis.
        /// </summary>
        private static IScrollZoom lastActiveReciever = null;
        /// <summary>
        /// The arrow-key targets are kept per axis, so Up/Down and Left/Right can reach different
        /// bars.
        /// </summary>
        private static IScrollZoom lastScrollX = null;
        private static IScrollZoom lastScrollY = null;

        private static List<IScrollZoom> recievers = new List<IScrollZoom>();

        internal static void RegisterScrollX(IScrollZoom reciever)
        {
            lastActiveReciever = reciever;
            lastScrollX = reciever;

            if (recievers.Contains(reciever) == false)
            {
                recievers.Add(reciever);
            }

            // Only the registering receiver is told it is active; all others, including those on
            // the other axis, are told they are not.
            foreach (var r in recievers)
            {
                if (r == reciever)
                {
                    r.NoticedIsActive(true);
                }
                else
                {
                    r.NoticedIsActive(false);
                }
            }
        }
        /// <summary>
        /// Same as RegisterScrollX, except that the receiver is remembered as the Y target.
        /// </summary>
        internal static void RegisterScrollY(IScrollZoom reciever)
        {
            lastActiveReciever = reciever;
            lastScrollY = reciever;

            if (recievers.Contains(reciever) == false)
            {
                recievers.Add(reciever);
            }

            foreach (var r in recievers)
            {
                if (r == reciever)
                {
                    r.NoticedIsActive(true);
                }
                else
                {
                    r.NoticedIsActive(false);
                }
            }
        }

        /// <summary>
        /// Call this when a receiver goes away so that no static field keeps it; releasing an
        /// unknown receiver changes nothing.
        /// </summary>
        internal static void ReleaseScroll(IScrollZoom reciever)
        {
            if (lastActiveReciever == reciever)
            {
                lastActiveReciever = null;
            }

            if (lastScrollY == reciever)
            {
                lastScrollY = null;
            }

            if (lastScrollX == reciever)
            {
                lastScrollX = null;
            }

            if (recievers.Contains(reciever))
            {
                recievers.Remove(reciever);
            }
        }

        internal static void OnMouseWheel(MouseEventArgs e)
        {
            if (lastActiveReciever == null)
                return;
            if (e.Delta == 0)
                return;

            // Ctrl plus the wheel zooms and the plain wheel scrolls; a positive delta zooms in or
            // scrolls up. The modifier state is read from Control.ModifierKeys at the time of the
            // call.
            if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
            {
                if (0 < e.Delta)
                {
                    lastActiveReciever.Recieve(ScrollZoomCommand.ZoomIn);
                }
                else
                {
                    lastActiveReciever.Recieve(ScrollZoomCommand.ZoomOut);
                }
            }
            else
            {
                if (0 < e.Delta)
                {
                    lastActiveReciever.Recieve(ScrollZoomCommand.ScrollUp);
                }
                else
                {
                    lastActiveReciever.Recieve(ScrollZoomCommand.ScrollDown);
                }
            }
        }

        internal static void OnKeyDown(Keys keyCode)
        {
            switch (keyCode)
            {
                case Keys.Up:
                    // Nothing happens while no Y bar has been scrolled yet.
                    lastScrollY?.Recieve(ScrollZoomCommand.ScrollUp);
                    break;
                case Keys.Down:
                    lastScrollY?.Recieve(ScrollZoomCommand.ScrollDown);
                    break;
                // Left sends ScrollDown and Right sends ScrollUp to the last X bar; all other keys
                // are ignored.
                case Keys.Left:
                    lastScrollX?.Recieve(ScrollZoomCommand.ScrollDown);
                    break;
                case Keys.Right:
                    lastScrollX?.Recieve(ScrollZoomCommand.ScrollUp);
                    break;
                default:
                    return;
            }
        }
    }
}
