/*
 * Lets ScrollZoomController send scroll and zoom commands to a bar and tell it whether it is
 * active.
 */
using System.Windows.Forms;

namespace GraphLib
{
    internal interface IScrollZoom
    {
        void Recieve(ScrollZoomCommand command);
        void NoticedIsActive(bool isActive);
    }

    /// <summary>
    /// Commands that ScrollZoomController derives from the wheel and arrow keys.
    /// </summary>
    internal enum ScrollZoomCommand
    {
        ZoomIn,
        ZoomOut,
        ScrollUp,
        ScrollDown
    }
}
