using System;
using Redemption;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Logger;
using TORTEZA.SysMessagingItems;

namespace PSTWriter
{
    public partial class RedemptionWriter
    {
        private RDOSession m_objSession;
        private RDOStore m_objStore;

        /// <summary>
        /// A writer that logs to p_objLogFile and writes its temporary .msg files into
        /// p_strTempFolderPath. A PST must be opened with OpenPST before items are saved.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RedemptionWriter(LogFile p_objLogFile, string p_strTempFolderPath) : base(p_objLogFile, p_strTempFolderPath) { }

        /// <summary>
        /// Logs on to the PST store at p_strPSTPath. Returns false, logged, when that fails.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool OpenPST(string p_strPSTPath)
        {
            try
            {
                m_objSession = new RDOSession();
                m_objStore = m_objSession.LogonPstStore(p_strPSTPath);
                return true;
            }
            catch (Exception excp)
            {
                m_objLogFile.LogError("RedemptionWriter", "OpenPST", excp);
                return false;
            }
        }

        /// <summary>
        /// Logs off the PST store and releases the session.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClosePST()
        {
            if (m_objStore != null)
                Marshal.ReleaseComObject(m_objStore);
            m_objStore = null;

            if (m_objSession != null)
            {
                m_objSession.Logoff();
                Marshal.ReleaseComObject(m_objSession);
            }
            m_objSession = null;
        }

        /// <summary>
        /// Returns the folder at the backslash-separated p_strFolderPath under the store's root
        /// folder, adding each folder on the way that is missing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private RDOFolder CreateFolderIfNotPresent(string p_strFolderPath)
        {
            RDOFolder objFolder = m_objStore.IPMRootFolder;

            foreach (string strName in p_strFolderPath.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries))
            {
                RDOFolders objFolders = objFolder.Folders;
                RDOFolder objChild = objFolders.Item(strName) ?? objFolders.Add(strName);
                Marshal.ReleaseComObject(objFolders);
                Marshal.ReleaseComObject(objFolder);
                objFolder = objChild;
            }

            return objFolder;
        }

        /// <summary>
        /// Copies what every item kind has onto its RDO copy: Subject, Body, UnRead, and each
        /// embedded item, attached through MapToRDOEmbeddedAttachmentObject with the item's own
        /// lower-cased full type name, so that embedded items nest.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MapCommonFields(GenericMessageItem p_objItem, RDOMail p_rdoItem)
        {
            p_rdoItem.Subject = p_objItem.Subject;
            p_rdoItem.Body = p_objItem.Body;
            p_rdoItem.UnRead = p_objItem.UnRead;

            string strCallerType = p_objItem.GetType().ToString().ToLower();
            foreach (Attachment objAttach in p_objItem.Attachments)
            {
                if (objAttach.EmbeddedMessage == null)
                    continue;

                object objParent = p_rdoItem;
                RDOAttachment rdoAttach = null;
                MapToRDOEmbeddedAttachmentObject(strCallerType, ref objParent, ref rdoAttach, objAttach);
                if (rdoAttach != null)
                    Marshal.ReleaseComObject(rdoAttach);
            }
        }

        /// <summary>
        /// Copies a distribution list, its members included.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DistListItemToRDODistLst(DistListItem p_objDistList, ref RDODistListItem p_rdoDistList)
        {
            MapCommonFields(p_objDistList, p_rdoDistList);
            foreach (string strMember in p_objDistList.Members)
                p_rdoDistList.AddMember(strMember);
        }

        /// <summary>
        /// Copies a mail. p_bSave tells whether the mail is saved here; an embedded copy is only
        /// written out with SaveAs by its caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EmailItemToRDOMail(Mail p_objMail, ref RDOMail p_rdoMail, bool p_bSave)
        {
            MapCommonFields(p_objMail, p_rdoMail);

            // OLE objects live only in the RTF body, so it is copied when the mail holds one.
            if (IsOLEObjectPresent(p_objMail))
                p_rdoMail.RTFBody = p_objMail.RTFBody;

            if (p_bSave)
                p_rdoMail.Save();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ContactItemToRDOCont(ContactItem p_objContact, ref RDOContactItem p_rdoContact)
        {
            MapCommonFields(p_objContact, p_rdoContact);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AppointmentItemToRDOAppt(AppointmentItem p_objAppt, ref RDOAppointmentItem p_rdoAppt)
        {
            MapCommonFields(p_objAppt, p_rdoAppt);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NoteItemToRDONote(NoteItem p_objNote, ref RDONoteItem p_rdoNote)
        {
            MapCommonFields(p_objNote, p_rdoNote);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TaskItemToRDOTask(TaskItem p_objTask, ref RDOTaskItem p_rdoTask)
        {
            MapCommonFields(p_objTask, p_rdoTask);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void JournalItemToRDOJrnl(JournalItem p_objJournal, ref RDOJournalItem p_rdoJournal)
        {
            MapCommonFields(p_objJournal, p_rdoJournal);
        }
    }
}
