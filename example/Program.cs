// The caller's part: creates the log file and the writer, opens a PST, saves a distribution list into
// Contacts\Lists with an embedded mail, then logs on to the same PST path and prints what that folder holds.
using System;
using System.IO;
using System.Text;
using Logger;
using PSTWriter;
using Redemption;
using TORTEZA.SysMessagingItems;

string workFolder = Path.Combine(Path.GetTempPath(), "pstwriter-example");
Directory.CreateDirectory(workFolder);
string pstPath = Path.Combine(workFolder, "export.pst");

var writer = new RedemptionWriter(new LogFile(Path.Combine(workFolder, "export.log")), workFolder);
writer.OpenPST(pstPath);
var list = new DistListItem { Subject = "Project team", Body = "Everyone on the project" };
list.Members.Add("ann@example.com");
list.Members.Add("bob@example.com");
var kickOff = new Mail { Subject = "Kick-off", Body = "We start on Monday." };
list.Attachments.Add(new Attachment { FileName = "kick-off.msg", DisplayName = "Kick-off mail", Position = 1, EmbeddedMessage = kickOff });
Console.WriteLine("SaveDistListToPST returned " + writer.SaveDistListToPST(list, @"Contacts\Lists"));
writer.ClosePST();

RDOFolder folder = new RDOSession().LogonPstStore(pstPath).IPMRootFolder.Folders.Item("Contacts").Folders.Item("Lists");
foreach (RDODistListItem item in folder.Items)
{
    Console.WriteLine(item.Subject + ": " + string.Join(", ", item.Members));
    foreach (RDOAttachment attachment in item.Attachments)
        Console.WriteLine("Attachment " + attachment.DisplayName + ":" + Environment.NewLine + Encoding.UTF8.GetString(attachment.Content));
}
