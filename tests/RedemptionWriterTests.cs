using System;
using System.IO;
using System.Linq;
using Logger;
using PSTWriter;
using Redemption;
using TORTEZA.SysMessagingItems;
using Xunit;

public class RedemptionWriterTests : IDisposable
{
    private readonly string temp = Directory.CreateTempSubdirectory().FullName;

    public void Dispose() => Directory.Delete(temp, true);

    private string LogPath => Path.Combine(temp, "writer.log");

    private RedemptionWriter OpenWriter(out RDOStore store)
    {
        string pstPath = Path.Combine(temp, "export.pst");
        var writer = new RedemptionWriter(new LogFile(LogPath), temp);
        Assert.True(writer.OpenPST(pstPath));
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
        Assert.Contains(new NullReferenceException().Message, File.ReadAllText(LogPath));
    }

    [Theory]
    [InlineData("frees space", true, 1)]
    [InlineData("gives up", false, 1)]
    [InlineData(null, false, 0)]
    public void AFullDriveIsRetriedUntilTheHandlerGivesUp(string handler, bool expected, int expectedEvents)
    {
        RedemptionWriter writer = OpenWriter(out RDOStore store);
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
        Assert.Equal(expected ? 1 : 0, Folder(store, "Lists").Items.Count());
    }
}
