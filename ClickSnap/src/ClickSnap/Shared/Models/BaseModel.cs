/*
 * An empty base class for models; it holds no state or behaviour.
 */
namespace ClickSnap.Shared.Models
{
    public class BaseModel
    {
        public BaseModel()
        {
        }
    }
}
