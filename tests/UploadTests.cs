/*
 * Runs uploads against the BatchServer program with two clients, one that has answered and one
 * that has not. A bad login must change nothing. The first good upload must keep only the
 * unanswered client, marked REJECTED with the server's reason. Once that client answers, a second
 * upload must empty the list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace ZenriNix.Tests
{
    public class UploadTests
    {
        const string BatchServer = "http://127.0.0.1:8099/batch/";

        static Dictionary<string, string> Login(string email, string password)
        {
            return new Dictionary<string, string> { { "login_email", email }, { "login_password", password } };
        }

        [Fact]
        public void UploadKeepsTheClientsTheServerRejects()
        {
            using (var served = new Served())
            using (var stub = Process.Start(new ProcessStartInfo("mono",
                       "BatchServer.exe " + BatchServer + " counselor@example.org s3cret")
                       { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                try
                {
                    // Reading the first line waits until the BatchServer listener has started, so
                    // no upload reaches a closed port.
                    Assert.StartsWith("Listening", stub.StandardOutput.ReadLine());
                    Configuration.Singleton.Set("server", BatchServer);
                    // The BatchServer appends to this file in the shared working directory, so
                    // results from earlier runs are cleared first.
                    File.Delete("batch-received.txt");
                    var answered = served.AddClient("U-1", "s4");
                    var waiting = served.AddClient("U-2", "a2");
                    served.Post("clients/resp", new Dictionary<string, string> { { "tk", answered }, { "0", "1" } });

                    Assert.Contains("Missing email/password, upload cancelled.",
                                    served.Post("clients/upload", Login("", "s3cret")));
                    // The BatchServer's ERR reply comes back unchanged.
                    Assert.Equal("{\"status\":\"ERR\",\"message\":\"Login failed: unknown email or wrong password.\"}",
                                 served.Post("clients/upload", Login("counselor@example.org", "wrong")));
                    // A failed login leaves U-1 listed.
                    Assert.Contains(";U-1;", served.Get("clients"));

                    var partial = served.Post("clients/upload", Login("counselor@example.org", "s3cret"));
                    // The BatchServer reports the rejected client by guid under persist, while the
                    // program's reply names it by client id under persisted.
                    Assert.Equal("{\"status\":\"PARTIAL\",\"persisted\":[[\"U-2\",\"The client has not " +
                                 "answered the questionnaire.\"]],\"notes\":[\"Received client U-1.\"]}", partial);
                    // Only the unanswered client remains, and its answered flag is still false.
                    Assert.Equal("[\"" + waiting + ";U-2;a2;false\"]", served.Get("clients"));
                    var kept = new ClientData("Stg.txt")["client-" + waiting];
                    Assert.Equal("REJECTED", kept["status"]);
                    Assert.Equal("The client has not answered the questionnaire.", kept["status_detail"]);
                    Assert.Contains(answered, File.ReadAllText("batch-received.txt"));

                    served.Post("clients/resp", new Dictionary<string, string> { { "tk", waiting }, { "0", "2" } });
                    Assert.Equal("{\"status\":\"OK\",\"notes\":[\"Received client U-2.\"]}",
                                 served.Post("clients/upload", Login("counselor@example.org", "s3cret")));
                    Assert.Equal("[]", served.Get("clients"));
                }
                finally
                {
                    // The BatchServer loops forever, so it must be killed to free its port.
                    stub.Kill();
                }
            }
        }
    }
}
