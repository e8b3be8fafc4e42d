/*
 * Declares the operations every 2504 backend provides: open, initialize, register and memory
 * access, and paired A/B memory reads. Open creates a fresh Model2504Setting, and the base
 * WriteRegister records each written value in it.
 */
using System;
using System.Collections.Generic;

namespace Model.Model2504
{
    public abstract class Io2504Abstract
    {
        public Model2504Setting Setting { get; protected set; } // 2504の現在の設定値

        public abstract void Initialize();
        public virtual void Open()
        {
            Setting = new Model2504Setting();
        }
        public abstract void Dispose();
        /// <summary>
        /// Setting is null until Open has run, so calling this first throws NullReferenceException.
        /// </summary>
        public virtual void WriteRegister(Register2504 reg, ushort value)
        {
            Setting.Update(reg, value);
        }
        public abstract ushort ReadRegister(Register2504 reg);
        public abstract void WriteMemory(Register2504 reg, byte firstAddress, Int16[] values);
        public abstract Int16[] ReadMemory(Register2504 reg, byte firstAddress, int length, bool is2Sub, bool is14bit);

        public abstract void ReadAbMemory(int length, out List<Int16> dataA, out List<Int16> dataB);
    }
}
