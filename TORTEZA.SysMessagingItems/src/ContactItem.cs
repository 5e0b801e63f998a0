/*
 * Declares the contact kind, which adds no members, so only its type sets it apart.
 */
using System.Runtime.CompilerServices;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// A contact.
    /// </summary>
    public class ContactItem : GenericMessageItem
    {
        [MethodImpl(MethodImplOptions.NoOptimization | MethodImplOptions.NoInlining)]
        public ContactItem() { }
    }
}
