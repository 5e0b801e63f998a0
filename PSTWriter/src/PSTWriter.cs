using System;
using System.IO;
using System.Runtime.CompilerServices;
using Logger;
using SysWriterCommon;

namespace PSTWriter
{
    /// <summary>
    /// What the PST writers share beside the library they write with: the log file, the temporary
    /// folder and the handling of a full export drive.
    /// </summary>
    public abstract class PSTWriter
    {
        protected LogFile m_objLogFile;
        protected string m_strTempFolderPath;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected PSTWriter(LogFile p_objLogFile, string p_strTempFolderPath)
        {
            m_objLogFile = p_objLogFile;
            m_strTempFolderPath = p_strTempFolderPath;
        }

        /// <summary>
        /// While true, a save that fails on a full export drive is retried; a handler of
        /// OnExportDriveFull clears it to give up.
        /// </summary>
        public bool DiskFullContinue { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; } = true;

        /// <summary>
        /// Raised each time a save fails because the export drive is full.
        /// </summary>
        public event ExportDriveFullEventHandler OnExportDriveFull;

        /// <summary>
        /// Raises OnExportDriveFull. With no handler attached nothing can free space, so
        /// DiskFullContinue is cleared instead of letting the save loop spin.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void RaiseOnExportDriveFull()
        {
            ExportDriveFullEventHandler objHandler = OnExportDriveFull;
            if (objHandler == null)
                DiskFullContinue = false;
            else
                objHandler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Drops the characters that are invalid in file names.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected string removeInvalidChar(string p_strName)
        {
            return String.Concat(p_strName.Split(Path.GetInvalidFileNameChars()));
        }
    }
}
