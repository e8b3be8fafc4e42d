/*
 * Static relay for user-facing messages. The UI registers one IReceiveMessage through
 * RegistReceiver, and the Show methods forward to it. A later registration replaces the earlier
 * one, and calling a Show method before any registration throws NullReferenceException.
 */
namespace Logic
{
    public class MessageTransfer
    {
        public interface IReceiveMessage
        {
            //特別なメッセージ
            void ReceiveSpecialMessage(string message, string title);

            //一般的なメッセージ
            void ReceiveGeneralMessage(string message, bool isMainMessage);
        }

        static IReceiveMessage receiver = null;

        /// <summary>
        /// メッセージの送受信の設定．
        /// </summary>
        /// <param name="receiver"></param>
        public static void RegistReceiver(IReceiveMessage receiver)
        {
            MessageTransfer.receiver = receiver;
        }

        public static void ShowSpecialMessage(string message, string title)
        {
            receiver.ReceiveSpecialMessage(message, title);
        }

        public static void ShowGeneralMessage(string message, bool isMainMessage)
        {
            receiver.ReceiveGeneralMessage(message, isMainMessage);
        }
        
    }
}
