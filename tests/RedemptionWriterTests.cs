/*
 * Exercises RedemptionWriter against the in-memory Redemption store. Each test opens a writer on
 * export.pst in its own temporary folder and reads results back through a second session on that
 * path. The tests cover folders made on first use, false-and-logged results, the full-drive retry
 * loop driven by OnExportDriveFull and DiskFullContinue, nesting of all seven kinds, the temporary
 * .msg name, and when a mail's RTF body is kept.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Logger;
using PSTWriter;
using Redemption;
using TORTEZA.SysMessagingItems;
using Xunit;

public class RedemptionWriterTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance per test, so each test gets a fresh folder and PST path. The
    /// process-wide store map therefore never hands one test another's items.
    /// </summary>
    private readonly string temp = Directory.CreateTempSubdirectory().FullName;

    public void Dispose() => Directory.Delete(temp, true);

    private string LogPath => Path.Combine(temp, "writer.log");

    private RedemptionWriter OpenWriter(out RDOStore store)
    {
        string pstPath = Path.Combine(temp, "export.pst");
        var writer = new RedemptionWriter(new LogFile(LogPath), temp);
        Assert.True(writer.OpenPST(pstPath));
        // RDOSession keeps one store per full path in the process, so this returns the writer's
        // own store.
        store = new RDOSession().LogonPstStore(pstPath);
        return writer;
    }

    private static RDOFolder Folder(RDOStore store, params string[] names)
    {
        RDOFolder folder = store.IPMRootFolder;
        foreach (string name in names)
            folder = folder.Folders.Item(name);
        return folder;
    }

    private static DistListItem List(string subject, params string[] members)
    {
        var list = new DistListItem { Subject = subject, Body = subject + " body" };
        list.Members.AddRange(members);
        return list;
    }

    [Fact]
    public void SavesListsIntoFoldersMadeOnFirstUse()
    {
        RedemptionWriter writer = OpenWriter(out RDOStore store);

        Assert.True(writer.SaveDistListToPST(List("Team", "ann@example.com", "bob@example.com"), @"Contacts\Lists"));
        Assert.True(writer.SaveDistListToPST(List("Board", "cy@example.com"), @"Contacts\Lists"));

        // Items enumerates in save order, which is why Team comes before Board.
        RDODistListItem[] saved = Folder(store, "Contacts", "Lists").Items.Cast<RDODistListItem>().ToArray();
        Assert.Equal(new[] { "Team", "Board" }, saved.Select(item => item.Subject));
        Assert.Equal("Team body", saved[0].Body);
        Assert.Equal(new[] { "ann@example.com", "bob@example.com" }, saved[0].Members);
    }

    [Fact]
    public void NullOrAFailureGivesFalseAndIsLogged()
    {
        RedemptionWriter writer = OpenWriter(out _);
        Assert.False(writer.SaveDistListToPST(null, "Lists"));

        var unopened = new RedemptionWriter(new LogFile(LogPath), temp);
        Assert.False(unopened.SaveDistListToPST(List("Team"), "Lists"));
        // The unopened writer has no store, so the test looks for a NullReferenceException's
        // default message, which LogError writes with the exception.
        Assert.Contains(new NullReferenceException().Message, File.ReadAllText(LogPath));
    }

    /// <summary>
    /// "frees space" lifts the limit so the retry succeeds after one event. "gives up" clears
    /// DiskFullContinue, giving false. With no handler, RaiseOnExportDriveFull clears the flag
    /// itself, so there is false with zero events.
    /// </summary>
    [Theory]
    [InlineData("frees space", true, 1)]
    [InlineData("gives up", false, 1)]
    [InlineData(null, false, 0)]
    public void AFullDriveIsRetriedUntilTheHandlerGivesUp(string handler, bool expected, int expectedEvents)
    {
        RedemptionWriter writer = OpenWriter(out RDOStore store);
        // Ten bytes is less than any saved list's text, so the first Save fails. RDOFolders.Add
        // still succeeds, because Size is 0 and 0 >= 10 is false.
        store.SizeLimit = 10;
        int events = 0;
        if (handler != null)
            writer.OnExportDriveFull += (sender, e) =>
            {
                events++;
                if (handler == "frees space")
                    store.SizeLimit = long.MaxValue;
                else
                    writer.DiskFullContinue = false;
            };

        Assert.Equal(expected, writer.SaveDistListToPST(List("Team", "ann@example.com"), "Lists"));
        Assert.Equal(expectedEvents, events);
        // A failed save leaves the folder present but empty.
        Assert.Equal(expected ? 1 : 0, Folder(store, "Lists").Items.Count());
    }

    [Fact]
    public void AFullDriveWhileMakingTheFolderRaisesTheEvent()
    {
        RedemptionWriter writer = OpenWriter(out RDOStore store);
        // With limit 0 and size 0, RDOFolders.Add already fails (0 >= 0), before any item exists.
        store.SizeLimit = 0;
        int events = 0;
        writer.OnExportDriveFull += (sender, e) => events++;

        Assert.False(writer.SaveDistListToPST(List("Team"), "Lists"));
        // The handler neither frees space nor clears DiskFullContinue, yet exactly one event and
        // false are expected.
        Assert.Equal(1, events);
    }

    private RDOAttachment SaveListWithEmbedded(GenericMessageItem embedded, string fileName)
    {
        RedemptionWriter writer = OpenWriter(out RDOStore store);
        DistListItem list = List("Team");
        list.Attachments.Add(new Attachment { FileName = fileName, DisplayName = "Shown", Position = 3, EmbeddedMessage = embedded });
        Assert.True(writer.SaveDistListToPST(list, "Lists"));
        // Assert.Single requires exactly one item and one attachment, and returns that attachment.
        return Assert.Single(Assert.Single(Folder(store, "Lists").Items).Attachments);
    }

    [Fact]
    public void AllSevenKindsNestAsEmbeddedAttachments()
    {
        // Each item embeds the next, from Mail down to DistListItem, so the outer attachment's
        // content must hold all seven subjects.
        GenericMessageItem[] chain = { new Mail(), new ContactItem(), new AppointmentItem(), new NoteItem(),
                                       new TaskItem(), new JournalItem(), new DistListItem() };
        for (int i = 0; i < chain.Length; i++)
        {
            chain[i].Subject = "Nested " + i;
            chain[i].UnRead = true;
            if (i > 0)
                chain[i - 1].Attachments.Add(new Attachment { FileName = "item" + i + ".doc", DisplayName = "unused", Position = i, EmbeddedMessage = chain[i] });
        }

        RDOAttachment attachment = SaveListWithEmbedded(chain[0], "mail.doc");

        // The outer attachment keeps its DisplayName and Position. Its FileName takes the given
        // name with a .msg extension.
        Assert.Equal(("Shown", "mail.msg", 3), (attachment.DisplayName, attachment.FileName, attachment.Position));
        string content = Encoding.UTF8.GetString(attachment.Content);
        for (int i = 0; i < chain.Length; i++)
        {
            Assert.Contains("Subject: Nested " + i, content);
            // Inner attachments are expected to show their source file name as display name, not
            // their own DisplayName.
            if (i > 0)
                Assert.Contains($"Attachment: item{i}.doc (item{i}.msg) at {i}", content);
            // Saving is expected to clear UnRead on every source item.
            Assert.False(chain[i].UnRead);
        }
        // No temporary .msg file may be left in the folder after the save.
        Assert.Empty(Directory.GetFiles(temp, "*.msg"));
    }

    /// <summary>
    /// An empty name becomes Untitled.msg. The '/' is dropped, being among
    /// Path.GetInvalidFileNameChars.
    /// </summary>
    [Theory]
    [InlineData("report.pdf", "report.msg")]
    [InlineData("", "Untitled.msg")]
    [InlineData("q3/notes", "q3notes.msg")]
    public void TheTemporaryMsgIsNamedAfterTheAttachment(string fileName, string expected)
    {
        Assert.Equal(expected, SaveListWithEmbedded(new NoteItem(), fileName).FileName);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void AnOLEObjectKeepsTheMailsRTFBody(bool isOLEObject)
    {
        var mail = new Mail { Subject = "Chart", RTFBody = @"{\rtf1 chart}" };
        // This attachment has no embedded item; only its IsOLEObject flag decides whether the RTF
        // body is expected in the saved mail.
        mail.Attachments.Add(new Attachment { FileName = "chart.bin", IsOLEObject = isOLEObject });

        string content = Encoding.UTF8.GetString(SaveListWithEmbedded(mail, "chart.msg").Content);

        Assert.Equal(isOLEObject, content.Contains(@"RTFBody: {\rtf1 chart}"));
    }
}
