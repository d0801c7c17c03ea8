/*
 * Delegate type for a handler that takes one argument of type T and returns nothing.
 */
namespace ClickSnap.Shared.Common
{
    public delegate void CommandHandler<T>(T args);
}
