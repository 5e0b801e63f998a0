using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// The base of the seven item kinds. The writer tells the kinds apart by the lower-cased full
    /// type name, so each kind keeps its class name. Attachments may carry embedded items of any kind.
    /// </summary>
    public abstract class GenericMessageItem
    {
        [MethodImpl(MethodImplOptions.NoOptimization | MethodImplOptions.NoInlining)]
        protected GenericMessageItem() { }

        public string Subject { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public string Body { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public bool UnRead { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public List<Attachment> Attachments { [MethodImpl(MethodImplOptions.NoInlining)] get; } = new List<Attachment>();
    }
}
