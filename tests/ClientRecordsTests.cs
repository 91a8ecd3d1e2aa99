using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace ZenriNix.Tests
{
    public class ClientRecordsTests
    {
        [Fact]
        public void ManagementPageAsksForThePinUntilActivated()
        {
            using (var served = new Served())
            {
                Assert.Contains("enter your PIN", served.Get("manage.html"));
            }
        }

        [Fact]
        public void AddListAndDeleteAClient()
        {
            using (var served = new Served())
            {
                // The list shows "C-17", so the client id is stored trimmed; AddClient looks it up
                // trimmed as well.
                var guid = served.AddClient(" C-17 ", "a2");

                // Each entry of GET clients reads guid;client_id;assessment_type;answered.
                Assert.Equal("[\"" + guid + ";C-17;a2;false\"]", served.Get("clients"));
                Assert.Equal(32, guid.Length);

                var record = new ClientData("Stg.txt")["client-" + guid];
                Assert.Equal(256, Convert.FromBase64String(record["demos_key"]).Length);
                Assert.Equal(256, Convert.FromBase64String(record["demos_iv"]).Length);
                Assert.NotEmpty(Convert.FromBase64String(record["demos"]));
                // Served.AddClient sends this first name, so finding it in Stg.txt would mean the
                // demographics were stored in plain text.
                Assert.DoesNotContain("Rosalind", File.ReadAllText("Stg.txt"));

                var delete = new Dictionary<string, string> { { "tk", guid } };
                // Deleting is refused until management is activated, and the client stays listed.
                Assert.Contains("ERR", served.Post("clients/delete", delete));
                Assert.Contains(";C-17;", served.Get("clients"));

                served.Dispatcher.ActivateManagement();
                served.Post("clients/delete", delete);
                Assert.Equal("[]", served.Get("clients"));
                // Deleting the last client leaves Stg.txt with no records.
                Assert.Empty(new ClientData("Stg.txt"));
            }
        }
    }
}
