using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
                var listed = served.AddClient(" C-17 ", "a2");

                var line = Assert.Single(new System.Web.Script.Serialization.JavaScriptSerializer()
                                            .Deserialize<string[]>(listed));
                var parts = line.Split(';');
                Assert.Equal(new[] { "C-17", "a2", "false" }, parts.Skip(1));

                var record = Served.StoredRecords()["client-" + parts[0]];
                Assert.Equal(256, Convert.FromBase64String(record["demos_key"]).Length);
                Assert.Equal(256, Convert.FromBase64String(record["demos_iv"]).Length);
                Assert.NotEmpty(Convert.FromBase64String(record["demos"]));
                Assert.DoesNotContain("Rosalind", File.ReadAllText("Stg.txt"));

                served.Post("clients/delete", new Dictionary<string, string> { { "tk", parts[0] } });
                Assert.Equal("[]", served.Get("clients"));
                Assert.Empty(Served.StoredRecords());
            }
        }
    }
}
