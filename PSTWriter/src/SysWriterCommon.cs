using System;

namespace SysWriterCommon
{
    /// <summary>
    /// Handles a full export drive; sender is the writer. The handler either frees space, so the
    /// writer retries the save, or clears the writer's DiskFullContinue, so the save gives up.
    /// </summary>
    public delegate void ExportDriveFullEventHandler(object sender, EventArgs e);
}
