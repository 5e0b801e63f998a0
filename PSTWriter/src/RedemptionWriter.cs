/*
 * Writes messaging items into a PST through Redemption RDO objects. SaveDistListToPST creates a
 * distribution list in a folder found or created by path, copies the source item onto it, and
 * saves it. When a save fails for lack of disk space, it raises the drive-full event and retries
 * while DiskFullContinue holds. MapToRDOEmbeddedAttachmentObject rebuilds an attached item as a
 * new RDO item in the parent's folder, saves it as a temporary .msg file, and attaches that file
 * to the parent. IsOLEObjectPresent scans a mail's attachments for an OLE object. Errors are
 * logged rather than rethrown, and the COM references a method obtains itself are released in its
 * finally block.
 */
using System;
using System.IO;
using Redemption;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Logger;
using SysWriterCommon;
using TORTEZA.SysMessagingItems;

namespace PSTWriter
{
    public partial class RedemptionWriter : PSTWriter
    {
        /// <summary>
        /// Returns true only when Save succeeds on the new distribution list item. A null
        /// p_DistListItem returns false before any folder is touched, because the cast just above
        /// turns null into null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SaveDistListToPST(GenericMessageItem p_DistListItem, string p_strFolderPath)
        {
            RDOFolder rdoFolder = null;     // Send the item to the folder
            DistListItem objDistList = (DistListItem)p_DistListItem;
            RDODistListItem rdoDistList = null;
            bool bComplete = false;

            try
            {
                if (p_DistListItem == null)
                    return false;

                // The target folder is resolved from the path before the item is added. The item
                // is then created inside that folder with Items.Add, so it is placed there when
                // saved.
                rdoFolder = CreateFolderIfNotPresent(p_strFolderPath);
                rdoDistList = (RDODistListItem)rdoFolder.Items.Add((int)rdoItemType.olDistributionListItem);

                // Map the distribution list item to the RDO object
                DistListItemToRDODistLst(objDistList, ref rdoDistList);

                // Retry loop. After a disk-full error, the drive-full event is raised and Save is
                // tried again for as long as DiskFullContinue stays true. Any other error is
                // logged and ends the loop with false. If DiskFullContinue is already false on
                // entry, Save is never called and the method returns false.
                while (DiskFullContinue)
                {
                    try
                    {
                        rdoDistList.Save();
                        bComplete = true;
                        break;
                    }
                    catch (Exception excp)
                    {
                        // The disk-full case is recognised by the text MAPI_E_NOT_ENOUGH_DISK
                        // inside the exception message, not by an error code.
                        if (excp.Message.Contains("MAPI_E_NOT_ENOUGH_DISK"))
                        {
                            RaiseOnExportDriveFull();
                        }
                        else
                        {
                            m_objLogFile.LogError("RedemptionWriter", "SaveDistListToPST", excp);
                            bComplete = false;
                            break;
                        }

                        // Resetting the flag here means the method returns false if the loop ends
                        // because DiskFullContinue became false after the drive-full event.
                        bComplete = false;
                    }
                }
            }
            catch (Exception excp)
            {
                // This outer catch covers failures in folder lookup, Items.Add or field mapping. A
                // disk-full error here still raises the event, but nothing is retried. The method
                // returns false and logs the message and stack trace as information.
                if (excp.Message.Contains("MAPI_E_NOT_ENOUGH_DISK"))
                {
					RaiseOnExportDriveFull();
                }

                bComplete = false;

                m_objLogFile.LogInformation(excp.Message);
                m_objLogFile.LogInformation(excp.StackTrace);

            }
            finally
            {
                // Both COM references are released whether or not the save succeeded, so an
                // exception anywhere above still frees the folder and the item.
                if (rdoFolder != null)
                {
                    Marshal.ReleaseComObject(rdoFolder);
                    rdoFolder = null;
                }

                if (rdoDistList != null)
                {
                    Marshal.ReleaseComObject(rdoDistList);
                    rdoDistList = null;
                }

                // Release the memory
                objDistList = null;
            }

            return bComplete;
        }

        /// <summary>
        /// Builds an embedded-item attachment on the parent item. The attached item is rebuilt as a
        /// new RDO item, written to a temporary .msg file, and that file is added as an attachment.
        /// p_strCallerType must be the lower-cased full type name of the parent's source item, the same
        /// form compared against strClsName below. Errors are only logged, so on failure
        /// p_rdoAttach may be left as the caller passed it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void MapToRDOEmbeddedAttachmentObject(string p_strCallerType, ref object p_ParentObject, ref RDOAttachment p_rdoAttach, Attachment attach)
        {
            string strTempAttachPath = null;

            // With no parent item there is nothing to attach to, so p_rdoAttach is left exactly as
            // the caller passed it.
            if (null == p_ParentObject)
                return;

            // Get a temporary file path
            if (!String.IsNullOrEmpty(attach.FileName))
                strTempAttachPath = attach.FileName;
            else
                strTempAttachPath = "Untitled";

            // Builds the temp path from the attachment name. For example, "Report.pdf" becomes the
            // temp folder plus "Report.msg", and a missing name becomes "Untitled.msg".
            // Attachments with the same base name map to the same path, but the file is deleted in
            // the finally block at the end of each call.
            strTempAttachPath = removeInvalidChar(strTempAttachPath);

            if (String.IsNullOrEmpty(Path.GetExtension(strTempAttachPath)))
                strTempAttachPath = m_strTempFolderPath + Path.DirectorySeparatorChar + strTempAttachPath + ".msg";
            else
                strTempAttachPath = m_strTempFolderPath + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(strTempAttachPath) + ".msg";

            RDOMail objEmail = null;
            RDOContactItem objContact = null;
            RDOAppointmentItem objRDOAppt = null;
            RDONoteItem objRDONote = null;
            RDOTaskItem objRDOTask = null;
            RDOJournalItem objRDOJournal = null;
            RDODistListItem objRDODistList = null;
            RDOFolder objRDOParentFolder = null;
            RDOMail objEmbEmail = null;
            RDOContactItem objEmbContact = null;
            RDOAppointmentItem objEmbAppt = null;
            RDONoteItem objEmbNote = null;
            RDOTaskItem objEmbTask = null;
            RDOJournalItem objEmbJournal = null;
            RDODistListItem objEmbDistList = null;
            Mail objAttachedEmail = null;
            ContactItem objAttachedContact = null;
            AppointmentItem objAttachedAppt = null;
            TaskItem objAttachedTask = null;
            JournalItem objAttachedJournal = null;
            NoteItem objAttachedNote = null;
            DistListItem objAttachedDistList = null;
            RDOItems objItems = null;
            RDOAttachments objAttachs = null;

            try
            {
                // Get parent item's parent folder
                switch (p_strCallerType)
                {
                    case "torteza.sysmessagingitems.mail":
                        objEmail = (RDOMail)p_ParentObject;
                        objRDOParentFolder = (RDOFolder)objEmail.Parent;
                        break;
                    case "torteza.sysmessagingitems.contactitem":
                        objContact = (RDOContactItem)p_ParentObject;
                        objRDOParentFolder = (RDOFolder)objContact.Parent;
                        break;
                    case "torteza.sysmessagingitems.appointmentitem":
                        objRDOAppt = (RDOAppointmentItem)p_ParentObject;
                        objRDOParentFolder = (RDOFolder)objRDOAppt.Parent;
                        break;
                    case "torteza.sysmessagingitems.noteitem":
                        objRDONote = (RDONoteItem)p_ParentObject;
                        objRDOParentFolder = (RDOFolder)objRDONote.Parent;
                        break;
                    case "torteza.sysmessagingitems.taskitem":
                        objRDOTask = (RDOTaskItem)p_ParentObject;
                        objRDOParentFolder = (RDOFolder)objRDOTask.Parent;
                        break;
                    case "torteza.sysmessagingitems.journalitem":
                        objRDOJournal = (RDOJournalItem)p_ParentObject;
                        objRDOParentFolder = (RDOFolder)objRDOJournal.Parent;
                        break;
                    case "torteza.sysmessagingitems.distlistitem":
                        objRDODistList = (RDODistListItem)p_ParentObject;
                        objRDOParentFolder = (RDOFolder)objRDODistList.Parent;
                        break;

                }

                // Now create the embedded message as a temp email
                string strClsName = attach.EmbeddedMessage.GetType().ToString().ToLower();
                objItems = objRDOParentFolder.Items;
                bool bEmbeddedSaved = false;

                // Each branch creates a blank RDO item of the matching kind in the parent's folder
                // and sets UnRead to false on the source item before mapping. It then writes the
                // item to the temp path in MSG format. An embedded type not listed here leaves
                // bEmbeddedSaved false, so no attachment is added.
                switch (strClsName)
                {
                    case "torteza.sysmessagingitems.mail":
                        objEmbEmail = (RDOMail)objItems.Add((int)rdoItemType.olMailItem);
                        objAttachedEmail = (Mail)attach.EmbeddedMessage;
                        objAttachedEmail.UnRead = false;
                        EmailItemToRDOMail(objAttachedEmail, ref objEmbEmail, false);
                        objEmbEmail.SaveAs(strTempAttachPath, rdoSaveAsType.olMSG);
                        bEmbeddedSaved = true;
                        break;
                    case "torteza.sysmessagingitems.contactitem":
                        objEmbContact = (RDOContactItem)objItems.Add((int)rdoItemType.olContactItem);
                        objAttachedContact = (ContactItem)attach.EmbeddedMessage;
                        objAttachedContact.UnRead = false;
                        ContactItemToRDOCont(objAttachedContact, ref objEmbContact);
                        objEmbContact.SaveAs(strTempAttachPath, rdoSaveAsType.olMSG);
                        bEmbeddedSaved = true;
                        break;
                    case "torteza.sysmessagingitems.appointmentitem":
                        objEmbAppt = (RDOAppointmentItem)objItems.Add((int)rdoItemType.olAppointmentItem);
                        objAttachedAppt = (AppointmentItem)attach.EmbeddedMessage;
                        objAttachedAppt.UnRead = false;
                        AppointmentItemToRDOAppt(objAttachedAppt, ref objEmbAppt);
                        objEmbAppt.SaveAs(strTempAttachPath, rdoSaveAsType.olMSG);
                        bEmbeddedSaved = true;
                        break;
                    case "torteza.sysmessagingitems.noteitem":
                        objEmbNote = (RDONoteItem)objItems.Add((int)rdoItemType.olNoteItem);
                        objAttachedNote = (NoteItem)attach.EmbeddedMessage;
                        objAttachedNote.UnRead = false;
                        NoteItemToRDONote(objAttachedNote, ref objEmbNote);
                        objEmbNote.SaveAs(strTempAttachPath, rdoSaveAsType.olMSG);
                        bEmbeddedSaved = true;
                        break;
                    case "torteza.sysmessagingitems.taskitem":
                        objEmbTask = (RDOTaskItem)objItems.Add((int)rdoItemType.olTaskItem);
                        objAttachedTask = (TaskItem)attach.EmbeddedMessage;
                        objAttachedTask.UnRead = false;
                        TaskItemToRDOTask(objAttachedTask, ref objEmbTask);
                        objEmbTask.SaveAs(strTempAttachPath, rdoSaveAsType.olMSG);
                        bEmbeddedSaved = true;
                        break;
                    case "torteza.sysmessagingitems.journalitem":
                        objEmbJournal = (RDOJournalItem)objItems.Add((int)rdoItemType.olJournalItem);
                        objAttachedJournal = (JournalItem)attach.EmbeddedMessage;
                        objAttachedJournal.UnRead = false;
                        JournalItemToRDOJrnl(objAttachedJournal, ref objEmbJournal);
                        objEmbJournal.SaveAs(strTempAttachPath, rdoSaveAsType.olMSG);
                        bEmbeddedSaved = true;
                        break;
                    case "torteza.sysmessagingitems.distlistitem":
                        objEmbDistList = (RDODistListItem)objItems.Add((int)rdoItemType.olDistributionListItem);
                        objAttachedDistList = (DistListItem)attach.EmbeddedMessage;
                        objAttachedDistList.UnRead = false;
                        DistListItemToRDODistLst(objAttachedDistList, ref objEmbDistList);
                        objEmbDistList.SaveAs(strTempAttachPath, rdoSaveAsType.olMSG);
                        bEmbeddedSaved = true;
                        break;
                }

                // Now attach the embedded item to the parent item
                if (bEmbeddedSaved)
                {
                    // The first non-null parent variable picks the collection. Add receives the
                    // temp file path, a null type, the source attachment's position and a display
                    // name. A distribution-list parent uses attach.DisplayName for that name;
                    // every other parent uses attach.FileName.
                    if (objEmail != null)
                    {
                        objAttachs = objEmail.Attachments;
                        p_rdoAttach = objAttachs.Add(strTempAttachPath, null, attach.Position, attach.FileName);
                    }
                    else if (objContact != null)
                    {
                        objAttachs = objContact.Attachments;
                        p_rdoAttach = objAttachs.Add(strTempAttachPath, null, attach.Position, attach.FileName);
                    }
                    else if (objRDOAppt != null)
                    {
                        objAttachs = objRDOAppt.Attachments;
                        p_rdoAttach = objAttachs.Add(strTempAttachPath, null, attach.Position, attach.FileName);
                    }
                    else if (objRDONote != null)
                    {
                        objAttachs = objRDONote.Attachments;
                        p_rdoAttach = objAttachs.Add(strTempAttachPath, null, attach.Position, attach.FileName);
                    }
                    else if (objRDOTask != null)
                    {
                        objAttachs = objRDOTask.Attachments;
                        p_rdoAttach = objAttachs.Add(strTempAttachPath, null, attach.Position, attach.FileName);
                    }
                    else if (objRDOJournal != null)
                    {
                        objAttachs = objRDOJournal.Attachments;
                        p_rdoAttach = objAttachs.Add(strTempAttachPath, null, attach.Position, attach.FileName);
                    }
                    else if (objRDODistList != null)
                    {
                        objAttachs = objRDODistList.Attachments;
                        p_rdoAttach = objAttachs.Add(strTempAttachPath, null, attach.Position, attach.DisplayName);
                    }
                }

                // Save the attachment; or MAPI_E_INVALID_OBJECT will error out!
                p_rdoAttach.Save();

            }
            catch (Exception excp)
            {

                // The failure is logged only as information. The caller cannot tell from the
                // return whether the attachment was created, other than by inspecting p_rdoAttach.
                m_objLogFile.LogInformation(excp.Message);
                m_objLogFile.LogInformation(excp.StackTrace);
            }
            finally
            {
                // The temp .msg file is removed on every path, including failures, once Add has
                // had its chance to read it.
                if (File.Exists(strTempAttachPath))
                    File.Delete(strTempAttachPath);

                // Releases the embedded items, the Items collection and the Attachments collection
                // created during this call. The parent item belongs to the caller and is not
                // released here, and the parent folder reference is only dropped.
                if (objEmbEmail != null)
                    Marshal.ReleaseComObject(objEmbEmail);
                objEmbEmail = null;

                if (objEmbContact != null)
                    Marshal.ReleaseComObject(objEmbContact);
                objEmbContact = null;

                if (objEmbAppt != null)
                    Marshal.ReleaseComObject(objEmbAppt);
                objEmbAppt = null;

                if (objEmbNote != null)
                    Marshal.ReleaseComObject(objEmbNote);
                objEmbNote = null;

                if (objEmbTask != null)
                    Marshal.ReleaseComObject(objEmbTask);
                objEmbTask = null;

                if (objEmbJournal != null)
                    Marshal.ReleaseComObject(objEmbJournal);
                objEmbJournal = null;

                if (objEmbDistList != null)
                    Marshal.ReleaseComObject(objEmbDistList);
                objEmbDistList = null;

                if (objItems != null)
                    Marshal.ReleaseComObject(objItems);
                objItems = null;

                if (objAttachs != null)
                    Marshal.ReleaseComObject(objAttachs);
                objAttachs = null;

                // Release the memory
                objRDOParentFolder = null;
            }
        }

        /// <summary>
        /// Returns true as soon as any attachment reports IsOLEObject. It returns false for a null
        /// mail, a null or empty attachment list, or when no attachment could be read as an OLE
        /// object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsOLEObjectPresent(Mail p_objMail)
        {
            bool bOLEObjectPresent = false;
            string strFnName = "IsOLEObjectPresent";

            try
            {
                if (null != p_objMail && null != p_objMail.Attachments && p_objMail.Attachments.Count > 0)
                {
                    int iTotalAttachments = p_objMail.Attachments.Count;
                    // Count is read once into iTotalAttachments before the loop, and each
                    // attachment is fetched by zero-based index.
                    for (short j = 0; j < iTotalAttachments; j++)
                    {
                        // The inner try lets one failing attachment lookup be logged without
                        // stopping the scan of the rest.
                        try
                        {
                            Attachment objAttach = p_objMail.Attachments[j];
                            if (null != objAttach && objAttach.IsOLEObject)
                            {
                                bOLEObjectPresent = true;
                                break;
                            }
                        }
                        catch (Exception excp)
                        {
                            m_objLogFile.LogInformation("In loop");
                            m_objLogFile.LogError("RedemptionWriter", strFnName, excp);
                        }
                    }
                }
            }
            catch (Exception excp)
            {

                // Errors reading the attachment list itself end the check. The method then returns
                // whatever has been found so far, which is false unless an OLE object was already
                // seen.
                m_objLogFile.LogError("RedemptionWriter", strFnName, excp);
            }

            return bOLEObjectPresent;
        }


    }
}
