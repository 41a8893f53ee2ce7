// Framework replacement: a small working stand-in for the motion-controller framework's message.
namespace com.ootii.Messages
{
    /// <summary>
    /// A message handed to the motions until one handles it.
    /// </summary>
    public interface IMessage
    {
        int ID { get; set; }

        bool IsHandled { get; set; }
    }
}
