/*
 * Declares an empty model class with no members or behaviour.
 */
using ClickSnap.SignInJoin.Models;

namespace ClickSnap.Deals.Models
{
    public class RetailerBadgeModel
    {
    }
}
