/*
 * Container-level operations: create channels bound to an X and a Y grid, look up channels and
 * grids, rebuild all paint points and clear every channel.
 */
namespace GraphLib
{
    public interface IGraphContents
    {
        void CreateNewGraphCh(int graphIndex, GridIndex x, GridIndex y);

        IGraphChPainter GetGraphCh(int ch);

        IGridPainter GetGrid(GridIndex gridIndex);

        void ConstructPaintPoints();

        void ClearAllGraphCh();
    }
}
