/*
 * An ArgumentException subtype carrying only a message, so ArgumentException handlers also catch
 * it.
 */
using System;

namespace Model
{
    public class Model3208ArgumentException : ArgumentException
    {
        public Model3208ArgumentException(string message) : base(message) { }
    }
}
