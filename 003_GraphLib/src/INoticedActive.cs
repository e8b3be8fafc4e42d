/*
 * Callback a scroll bar uses to have its owner show whether it is the active one.
 */
using System.Windows.Forms;

namespace GraphLib
{
    internal interface INoticedActive
    {
        void DrawActive(bool isActive);
    }
}
