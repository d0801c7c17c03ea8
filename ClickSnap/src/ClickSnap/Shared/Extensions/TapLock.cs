/*
 * Value type holding a single lock flag; its default has IsLocked false.
 */
namespace ClickSnap.Shared.Extensions
{
    public struct TapLock
    {
        public bool IsLocked;
    }
}
