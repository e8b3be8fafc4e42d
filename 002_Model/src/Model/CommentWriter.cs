/*
 * Passes text to Debug.WriteLine only when enabled in the constructor; Debug calls run only in
 * DEBUG builds.
 */
namespace Model
{
    public class CommentWriter
    {
        private bool isEnable = true;

        public CommentWriter(bool enable)
        {
            this.isEnable = enable;
        }

        public void WriteLine(string comment)
        {
            if (isEnable)
            {
                System.Diagnostics.Debug.WriteLine(comment);
            }
        }
    }
}
