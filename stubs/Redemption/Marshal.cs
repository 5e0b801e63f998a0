// Stand-in, not the real interop class: COM is not on this machine, and
// System.Runtime.InteropServices.Marshal.ReleaseComObject throws PlatformNotSupportedException for
// the managed objects of the Redemption stand-in. A type in the global namespace is found before a
// file's using imports, so RedemptionWriter.cs reaches this class unchanged. A managed object holds
// no COM reference count, so releasing one leaves none: it returns 0.
public static class Marshal
{
    public static int ReleaseComObject(object o)
    {
        return 0;
    }
}
