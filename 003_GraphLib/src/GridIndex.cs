/*
 * Names the axis grids a channel can be bound to: one X and three Y.
 */
namespace GraphLib
{
    public enum GridIndex
    {
        X1,
        Y1,
        Y2,
        Y3
    }
}
