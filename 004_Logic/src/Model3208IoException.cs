/*
 * IOException subtype that passes its message and optional inner exception to the base and also
 * keeps them in private fields.
 */
using System;

namespace Logic
{
    public class Model3208IoException : System.IO.IOException
    {
        string p;
        Exception ex;

        public Model3208IoException(string p, Exception ex) : base(p, ex)
        {
            this.p = p;
            this.ex = ex;
        }

        public Model3208IoException(string p) : base(p)
        {
            this.p = p;
        }
    }
}
