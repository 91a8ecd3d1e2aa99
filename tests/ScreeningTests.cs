/*
 * Drives the screening pages over HTTP through Served, where each client's guid is the tk token.
 * The pages, the question script and the time text must follow the client's assessment type and
 * language. Posting answers must store them encrypted in Stg.txt and return a completion page in
 * the client's language.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace ZenriNix.Tests
{
    public class ScreeningTests
    {
        [Fact]
        public void ScreenerFillsTheTypesTemplateAndServesItsQuestions()
        {
            using (var served = new Served())
            {
                // AddClient returns the new client's guid, which every screening request below
                // passes as tk.
                var a2 = served.AddClient("T-1", "a2", "4", "the arrest");
                var page = served.Get("screen.html?tk=" + a2);
                Assert.Contains("The TELNOTEC-A2 Adolescent Questionnaire", page);
                Assert.Contains("THE SIX MONTHS BEFORE THE ARREST", page);
                Assert.Contains("assets/jqq/questions.js?lang=en&tk=" + a2, page);
                // No template placeholder may be left unfilled.
                Assert.DoesNotContain("<%=", page);
                // The question script is served verbatim from the type's own file, picked by tk
                // rather than by file name.
                Assert.Equal(File.ReadAllText("assets/jqq/a2-questions.js"),
                             served.Get("assets/jqq/questions.js?lang=en&tk=" + a2));
                Assert.Contains("less than an hour", served.Get("screen_time?tk=" + a2));

                var esp = served.AddClient("T-2", "esp", "5", "el arresto");
                page = served.Get("screen.html?tk=" + esp);
                Assert.Contains("El TELNOTEC en español", page);
                Assert.Contains("LOS SEIS MESES DESDE EL ARRESTO", page);
                Assert.Contains("assets/jqq/questions.js?lang=es&tk=" + esp, page);
                Assert.Equal(File.ReadAllText("assets/jqq/esp-questions.js"),
                             served.Get("assets/jqq/questions.js?lang=es&tk=" + esp));
                Assert.Contains("menos de una hora", served.Get("screen_time?tk=" + esp));

                Assert.Equal(File.ReadAllText("assets/jqq/screener.js"),
                             served.Get("assets/jqq/screener.js"));
                Assert.Equal(File.ReadAllText("assets/esp_screen.html"), served.Get("assets/esp_screen.html"));
            }
        }

        [Fact]
        public void AnswersAreStoredEncryptedAndTheCompletionPageIsInTheClientsLanguage()
        {
            using (var served = new Served())
            {
                var guid = served.AddClient("T-3", "esp");
                var done = served.Post("clients/resp", new Dictionary<string, string> {
                    { "tk", guid }, { "0", "2" }, { "3", "1" }, { "remark", "Rosalind was here" } });

                Assert.Contains("Su cuestionario está completo", done);
                // GET clients lists entries as guid;client_id;type;answered, so the answered flag
                // must now be true.
                Assert.EndsWith(";T-3;esp;true\"]", served.Get("clients"));
                // ClientData reads Stg.txt directly, and its records are keyed by client- plus the
                // guid.
                var record = new ClientData("Stg.txt")["client-" + guid];
                // {"0":"2","3":"1"} fills two AES blocks; the non-numeric field would need more.
                Assert.Equal(32, Convert.FromBase64String(record["responses"]).Length);
                Assert.Equal(256, Convert.FromBase64String(record["responses_key"]).Length);
                Assert.Equal(256, Convert.FromBase64String(record["responses_iv"]).Length);
                // The timestamp is in Unix seconds and was written before now was taken, so it
                // must fall within the last minute, with one second of slack.
                var now = (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
                Assert.InRange(long.Parse(record["responses_timestamp"]), now - 60, now + 1);
            }
        }
    }
}
