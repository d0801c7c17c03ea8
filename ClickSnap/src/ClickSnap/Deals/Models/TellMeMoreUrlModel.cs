/*
 * Declares an empty model type with no properties or behaviour.
 */
namespace ClickSnap.Deals.Models
{
    public class TellMeMoreUrlModel
    {
    }
}
