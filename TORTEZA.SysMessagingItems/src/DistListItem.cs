using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// A distribution list; Members holds the list's addresses.
    /// </summary>
    public class DistListItem : GenericMessageItem
    {
        [MethodImpl(MethodImplOptions.NoOptimization | MethodImplOptions.NoInlining)]
        public DistListItem() { }

        public List<string> Members { [MethodImpl(MethodImplOptions.NoInlining)] get; } = new List<string>();
    }
}
