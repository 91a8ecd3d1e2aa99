// A stand-in for the batch upload server, which can't be had here. It takes the program's batch
// upload (a form post of clients, email and password) and answers as WebDispatcher.UploadClients
// expects, from what it receives: a wrong account gets "ERR"; clients that have responses are kept
// (appended to batch-received.txt in its working directory) and named in "notes"; the others come
// back in "persist" as [guid, reason], and then the status is "PARTIAL" instead of "OK".
//
//   mono BatchServer.exe <http prefix> <email> <password>
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;

namespace BatchServer
{
    static class Program
    {
        const string ReceivedFile = "batch-received.txt";

        static void Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: mono BatchServer.exe <http prefix> <email> <password>");
                Environment.Exit(2);
            }
            var listener = new HttpListener();
            listener.Prefixes.Add(args[0]);
            listener.Start();
            Console.WriteLine("Listening on " + args[0]);

            while (true)
            {
                var ctx = listener.GetContext();
                string body;
                using (var reader = new StreamReader(ctx.Request.InputStream))
                    body = reader.ReadToEnd();
                var reply = Encoding.UTF8.GetBytes(Answer(HttpUtility.ParseQueryString(body), args[1], args[2]));
                ctx.Response.ContentType = "application/json; charset=utf-8";
                ctx.Response.ContentLength64 = reply.Length;
                ctx.Response.OutputStream.Write(reply, 0, reply.Length);
                ctx.Response.OutputStream.Close();
            }
        }

        static string Answer(NameValueCollection post, string email, string password)
        {
            var json = new JavaScriptSerializer { MaxJsonLength = int.MaxValue };
            var result = new Dictionary<string, object>();
            if (post["email"] != email || post["password"] != password)
            {
                result["status"] = "ERR";
                result["message"] = "Login failed: unknown email or wrong password.";
                return json.Serialize(result);
            }

            var notes = new List<string>();
            var persist = new List<string[]>();
            var clients = json.Deserialize<Dictionary<string, Dictionary<string, string>>>(post["clients"]);
            foreach (var client in clients.Values)
            {
                if (client.ContainsKey("responses"))
                {
                    File.AppendAllText(ReceivedFile, json.Serialize(client) + "\n");
                    notes.Add("Received client " + client["client_id"] + ".");
                }
                else
                {
                    persist.Add(new[] { client["guid"], "The client has not answered the questionnaire." });
                }
            }
            result["status"] = persist.Count > 0 ? "PARTIAL" : "OK";
            result["notes"] = notes;
            result["persist"] = persist;
            return json.Serialize(result);
        }
    }
}
