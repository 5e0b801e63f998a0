/*
 * Declares the journal kind, which adds no members, so only its type sets it apart.
 */
using System.Runtime.CompilerServices;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// A journal entry.
    /// </summary>
    public class JournalItem : GenericMessageItem
    {
        [MethodImpl(MethodImplOptions.NoOptimization | MethodImplOptions.NoInlining)]
        public JournalItem() { }
    }
}
