/*
 * Declares the task kind, which adds no members, so only its type sets it apart.
 */
using System.Runtime.CompilerServices;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// A task.
    /// </summary>
    public class TaskItem : GenericMessageItem
    {
        [MethodImpl(MethodImplOptions.NoOptimization | MethodImplOptions.NoInlining)]
        public TaskItem() { }
    }
}
