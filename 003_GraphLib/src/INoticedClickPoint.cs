/*
 * Receives clicks on the graph area in pixel coordinates, plus the enable state and position of P1
 * and P2.
 */
namespace GraphLib
{
    public interface INoticedClickPoint
    {
        void NoticedClickPoint(int x, int y);
        void NoticedP1(bool isEnable, int x, int y);
        void NoticedP2(bool isEnable, int x, int y);
    }
}
