/*
 * Setup contract for a grid scroll bar: bind it to a GridRange, resync it after range changes, and
 * give it a target for active-state notices.
 */
using System.Windows.Forms;

namespace GraphLib
{
    internal interface IGridScrollBar
    {
        void Initialize(GridRange gridRange);

        void UpdateScrollBar();

        void RegisterINoticeActive(INoticedActive noticed);
    }
}
