/*
 * An IOException subtype carrying only a message, so IOException handlers also catch it.
 */
namespace Model
{
    public class LoadCalFileException : System.IO.IOException
    {
        public LoadCalFileException(string message) : base(message)
        {
        }
    }
}
