/*
 * Checks two shared types. Each ClientRequest constant must carry its exact request word. A
 * HashValues SHA256, null on a new object, must survive a DataContractSerializer round trip.
 */
using System.IO;
using System.Runtime.Serialization;
using TORTEZA.SysMessagingItems;
using Xunit;

public class MessagingItemsTests
{
    [Fact]
    public void ClientRequestWordsAreSpelledExactly()
    {
        // The arrays are compared element by element in order, so a misspelled or swapped constant
        // fails.
        Assert.Equal(
            new[] { ":INDEX", ":ResetVariables", ":LoadDll", ":Search", ":CreateInstance", ":IsSearchObjectInstantiated",
                    ":GetListOfFieldsForIndexing", ":GetDllNameAndCategoryFromXmlFile", ":PARAMS" },
            new[] { ClientRequest.INDEX, ClientRequest.RESET, ClientRequest.LOAD_DLL, ClientRequest.SEARCH, ClientRequest.CREATE,
                    ClientRequest.IS_INSTANTIATED, ClientRequest.GETLIST_OF_FIELDS, ClientRequest.GETLIST_FROM_XML, ClientRequest.PARAMS });
    }

    [Fact]
    public void HashValuesIsNullUntilSetAndSurvivesSerialization()
    {
        var hash = new HashValues();
        Assert.Null(hash.SHA256);
        hash.SHA256 = "9f86d081884c7d659a2feaa0c55ad015a3bf4f1b2b0b822cd15d6c15b0f00a08";

        var serializer = new DataContractSerializer(typeof(HashValues));
        var stream = new MemoryStream();
        serializer.WriteObject(stream, hash);
        // The stream is rewound so that ReadObject starts at the first byte WriteObject wrote.
        stream.Position = 0;
        Assert.Equal(hash.SHA256, ((HashValues)serializer.ReadObject(stream)).SHA256);
    }
}
