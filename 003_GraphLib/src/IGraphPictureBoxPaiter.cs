/*
 * Lets an owner ask a picture box to rebuild its paint points.
 */
namespace GraphLib
{
    internal interface IGraphPictureBoxPaiter
    {
        void ConstructPaintPoint();
    }
}
