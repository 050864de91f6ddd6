using Assets.PriveDorLib.Tool;

/// <summary>
/// Sender of the notifications about host messages that the card handlers observe through
/// SubjectNotify.IObserver&lt;MessageHandler&gt;.
/// </summary>
public class MessageHandler
{
    /// <summary>
    /// The colouring handlers must register the camera frame format again.
    /// </summary>
    public class NotifyColorTHHanlder : SubjectNotify.INotifyArg
    {
        public bool IsNotify<T>()
        {
            return this is T;
        }
    }
}
