/*
 * Wraps one typed value as a message payload, as LogoutUser does when it sends a bool expiry flag.
 */
namespace ClickSnap.Shared.Models
{
    public class MessageModel<T>
    {
        public MessageModel()
        {
        }
        public MessageModel(T parameter)
        {
            Parameter = parameter;
        }

        public T Parameter { get; set; }
    }
}
