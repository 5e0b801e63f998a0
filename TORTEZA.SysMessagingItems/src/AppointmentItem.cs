/*
 * Declares the appointment kind, which adds no members, so only its type sets it apart.
 */
using System.Runtime.CompilerServices;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// An appointment.
    /// </summary>
    public class AppointmentItem : GenericMessageItem
    {
        [MethodImpl(MethodImplOptions.NoOptimization | MethodImplOptions.NoInlining)]
        public AppointmentItem() { }
    }
}
