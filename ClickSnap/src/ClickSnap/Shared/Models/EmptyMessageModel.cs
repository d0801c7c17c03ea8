/*
 * A message type with no payload; NewInstance returns a fresh object on every access.
 */
namespace ClickSnap.Shared.Models
{
    public class EmptyMessageModel
    {
        public EmptyMessageModel()
        {
        }

        public static EmptyMessageModel NewInstance => new EmptyMessageModel();
    }
}
