/*
 * Holds one string value, SHA256, in a serializable class with a public setter; the class never
 * computes or checks it.
 */
using System;
using System.Runtime.CompilerServices;

namespace TORTEZA.SysMessagingItems
{
    [Serializable]
    public class HashValues
    {
        [MethodImpl(MethodImplOptions.NoOptimization | MethodImplOptions.NoInlining)]
        public HashValues() { }

        public string SHA256 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)]  set; }
    }
}
