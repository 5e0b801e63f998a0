/*
 * Declares the note kind, which adds no members, so only its type sets it apart.
 */
using System.Runtime.CompilerServices;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// A note.
    /// </summary>
    public class NoteItem : GenericMessageItem
    {
        [MethodImpl(MethodImplOptions.NoOptimization | MethodImplOptions.NoInlining)]
        public NoteItem() { }
    }
}
