/*
 * Command states marked as flags, with implicit values 0, 1 and 2.
 */
using System;

namespace ClickSnap.Shared.Common
{
    [Flags]
    public enum CommandStateType
    {
        /// <summary>
        /// Because its value is 0, Executing counts as present in every value, so
        /// HasFlag(Executing) is always true.
        /// </summary>
        Executing,
        Finished,
        Completed
    }
}
