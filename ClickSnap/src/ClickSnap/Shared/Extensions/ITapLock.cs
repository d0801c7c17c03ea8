/*
 * Contract for objects that hold a TapLock. Since TapLock is a struct, the getter returns a copy,
 * so changing IsLocked means setting a whole new value.
 */
namespace ClickSnap.Shared.Extensions
{
    public interface ITapLock
    {
        TapLock TapLock { get; set; }
    }
}
