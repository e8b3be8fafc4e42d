/*
 * Offers the Io2504Abstract operations with no hardware behind them. Every write does nothing,
 * register reads return 0, and memory reads return zero-filled arrays or lists of the requested
 * length. Open only creates a fresh Setting through the base class.
 */
using System;
using System.Collections.Generic;

namespace Model.Model2504
{
    public class Io2504Offline : Io2504Abstract
    {

        public override void Open()
        {
            base.Open();
        }

        public override void Dispose()
        {

        }


        public override void Initialize()
        {

        }



        /// <summary>
        /// Does not call base.WriteRegister, so Setting keeps the defaults created by Open.
        /// </summary>
        public override void WriteRegister(Register2504 reg, ushort value)
        {

        }

        public override ushort ReadRegister(Register2504 reg)
        {
            return 0;
        }

        public override void WriteMemory(Register2504 reg, byte firstAddress, Int16[] values)
        {

        }
        public override Int16[] ReadMemory(Register2504 reg, byte firstAddress, int length, bool is2Sub, bool is14bit)
        {
            // Zero gives an empty array, and a negative length throws OverflowException from the
            // allocation.
            return (new Int16[length]);
        }


        public override void ReadAbMemory(int length, out List<Int16> dataA, out List<Int16> dataB)
        {
            dataA = new List<short>(new Int16[length]);
            dataB = new List<short>(new Int16[length]);

        }

    }

}
