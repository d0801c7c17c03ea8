/*
 * Supplies integer limits, each read once from ResourceData by index when the struct is first
 * used.
 */
using ApiServices;

namespace ClickSnap.Shared.Common
{
    public struct ConstantIntegers
    {
        public static readonly int NumberRedemptionDays = ResourceData.GetInt(42);

        public static readonly int MinEmailLength = ResourceData.GetInt(6);
        public static readonly int MinPasswordLength = ResourceData.GetInt(20);
    }
}
