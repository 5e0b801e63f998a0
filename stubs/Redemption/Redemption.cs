// Stand-in for Redemption, the commercial Windows COM library over Outlook's MAPI, which neither this
// machine nor any package registry has. It holds only the members that the project calls. A PST store
// lives in memory, one per path in the process, so logging on to an open path again returns the same
// store; no PST file is written. Save() puts an item into its folder; SaveAs() writes it as plain text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.IO;
using System.Text;

namespace Redemption
{
    public enum rdoItemType
    {
        olMailItem = 0, olAppointmentItem = 1, olContactItem = 2, olTaskItem = 3,
        olJournalItem = 4, olNoteItem = 5, olDistributionListItem = 7
    }

    public enum rdoSaveAsType { olMSG = 3 }

    public class RDOSession
    {
        private static readonly ConcurrentDictionary<string, RDOStore> s_stores = new ConcurrentDictionary<string, RDOStore>();

        public RDOStore LogonPstStore(string Path)
        {
            return s_stores.GetOrAdd(System.IO.Path.GetFullPath(Path), p => new RDOStore());
        }

        public void Logoff() { }
    }

    public class RDOStore
    {
        public RDOStore()
        {
            IPMRootFolder = new RDOFolder(this, "Top of Personal Folders");
        }

        public RDOFolder IPMRootFolder { get; }

        /// <summary>The store's size limit in bytes; a Save() that would pass it fails as on a full disk.</summary>
        public long SizeLimit { get; set; } = long.MaxValue;

        internal long Size;
    }

    public class RDOFolder
    {
        internal RDOFolder(RDOStore store, string name)
        {
            Store = store;
            Name = name;
            Folders = new RDOFolders(this);
            Items = new RDOItems(this);
        }

        internal RDOStore Store { get; }

        public string Name { get; }

        public RDOFolders Folders { get; }

        public RDOItems Items { get; }
    }

    public class RDOFolders
    {
        private readonly RDOFolder m_parent;
        private readonly List<RDOFolder> m_folders = new List<RDOFolder>();

        internal RDOFolders(RDOFolder parent)
        {
            m_parent = parent;
        }

        /// <summary>The subfolder of that name, or null where there is none.</summary>
        public RDOFolder Item(object Index)
        {
            return m_folders.Find(f => string.Equals(f.Name, (string)Index, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>A new subfolder; fails as on a full disk when the store has reached its size limit.</summary>
        public RDOFolder Add(string Name)
        {
            if (m_parent.Store.Size >= m_parent.Store.SizeLimit)
                throw new IOException("MAPI_E_NOT_ENOUGH_DISK: no room for folder " + Name);
            var folder = new RDOFolder(m_parent.Store, Name);
            m_folders.Add(folder);
            return folder;
        }
    }

    /// <summary>The items saved into a folder.</summary>
    public class RDOItems : IEnumerable<RDOMail>
    {
        private readonly RDOFolder m_folder;
        internal readonly List<RDOMail> m_items = new List<RDOMail>();

        internal RDOItems(RDOFolder folder)
        {
            m_folder = folder;
        }

        /// <summary>A new item of that rdoItemType, created in this folder but not in it until saved.</summary>
        public RDOMail Add(object Type)
        {
            RDOMail item = (rdoItemType)Convert.ToInt32(Type) switch
            {
                rdoItemType.olAppointmentItem => new RDOAppointmentItem(),
                rdoItemType.olContactItem => new RDOContactItem(),
                rdoItemType.olTaskItem => new RDOTaskItem(),
                rdoItemType.olJournalItem => new RDOJournalItem(),
                rdoItemType.olNoteItem => new RDONoteItem(),
                rdoItemType.olDistributionListItem => new RDODistListItem(),
                _ => new RDOMail()
            };
            item.Parent = m_folder;
            return item;
        }

        public IEnumerator<RDOMail> GetEnumerator() => m_items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class RDOMail
    {
        private long m_savedSize;

        public string Subject { get; set; }

        public string Body { get; set; }

        public string RTFBody { get; set; }

        public bool UnRead { get; set; }

        /// <summary>The folder the item was created in.</summary>
        public object Parent { get; internal set; }

        public RDOAttachments Attachments { get; } = new RDOAttachments();

        /// <summary>Writes the item into its folder, or fails when the store would pass its size limit.</summary>
        public void Save()
        {
            var folder = (RDOFolder)Parent;
            long size = Encoding.UTF8.GetByteCount(ToText());
            if (folder.Store.Size - m_savedSize + size > folder.Store.SizeLimit)
                throw new IOException("IMessage::SaveChanges failed: MAPI_E_NOT_ENOUGH_DISK");
            folder.Store.Size += size - m_savedSize;
            m_savedSize = size;
            if (!folder.Items.m_items.Contains(this))
                folder.Items.m_items.Add(this);
        }

        public void SaveAs(string Path, rdoSaveAsType Type)
        {
            File.WriteAllText(Path, ToText());
        }

        /// <summary>The item as plain text: its fields, its members and each attachment's names and content.</summary>
        public virtual string ToText()
        {
            var text = new StringBuilder();
            text.AppendLine(GetType().Name).AppendLine("Subject: " + Subject).AppendLine("Body: " + Body);
            if (RTFBody != null)
                text.AppendLine("RTFBody: " + RTFBody);
            text.AppendLine("UnRead: " + UnRead);
            foreach (RDOAttachment attachment in Attachments)
                text.AppendLine($"Attachment: {attachment.DisplayName} ({attachment.FileName}) at {attachment.Position}")
                    .AppendLine(Encoding.UTF8.GetString(attachment.Content));
            return text.ToString();
        }
    }

    public class RDOContactItem : RDOMail { }

    public class RDOAppointmentItem : RDOMail { }

    public class RDONoteItem : RDOMail { }

    public class RDOTaskItem : RDOMail { }

    public class RDOJournalItem : RDOMail { }

    public class RDODistListItem : RDOMail
    {
        public List<string> Members { get; } = new List<string>();

        public void AddMember(string Address)
        {
            Members.Add(Address);
        }

        public override string ToText()
        {
            var text = new StringBuilder(base.ToText());
            foreach (string member in Members)
                text.AppendLine("Member: " + member);
            return text.ToString();
        }
    }

    /// <summary>The attachments saved onto one item.</summary>
    public class RDOAttachments : IEnumerable<RDOAttachment>
    {
        internal readonly List<RDOAttachment> m_attachments = new List<RDOAttachment>();

        /// <summary>Reads the source file at once; the attachment is on the item after its Save().</summary>
        public RDOAttachment Add(object Source, object Type, object Position, object DisplayName)
        {
            return new RDOAttachment(this)
            {
                FileName = Path.GetFileName((string)Source),
                Content = File.ReadAllBytes((string)Source),
                Position = Convert.ToInt32(Position),
                DisplayName = (string)DisplayName
            };
        }

        public IEnumerator<RDOAttachment> GetEnumerator() => m_attachments.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class RDOAttachment
    {
        private readonly RDOAttachments m_owner;

        internal RDOAttachment(RDOAttachments owner)
        {
            m_owner = owner;
        }

        public string FileName { get; internal set; }

        public string DisplayName { get; set; }

        public int Position { get; set; }

        public byte[] Content { get; internal set; }

        public void Save()
        {
            if (!m_owner.m_attachments.Contains(this))
                m_owner.m_attachments.Add(this);
        }
    }
}
