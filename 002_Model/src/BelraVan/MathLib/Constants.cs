/*
 * Supplies two pi as a compile-time constant for shared math code.
 */
using System;

namespace BelraVan.MathLib
{
    public static class Constants
    {
        public const double PIx2 = Math.PI * 2.0;
    }
}
