using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using Xunit;

// The program's files (Stg.txt, stg-cfg.txt) and ports are shared by all tests.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZenriNix.Tests
{
    /// <summary>
    /// The program's WebDispatcher behind a SimpleWebServer, joined as AppController joins them,
    /// on a localhost prefix of the tests' own, with no client records to begin with.
    /// </summary>
    class Served : IDisposable
    {
        public const string Prefix = "http://localhost:9998/telnotec/";
        public readonly WebDispatcher Dispatcher;
        readonly SimpleWebServer server;
        readonly HttpClient http = new HttpClient();

        public Served()
        {
            InOutputFolder();
            File.Delete("Stg.txt");
            Dispatcher = new WebDispatcher();
            server = new SimpleWebServer(Dispatcher.HandleRequest, Prefix);
            server.Run();
        }

        /// <summary>The program reads assets/, stg-cfg.txt and Stg.txt from its working directory.</summary>
        public static void InOutputFolder()
        {
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
        }

        public string Get(string path)
        {
            return http.GetStringAsync(Prefix + path).Result;
        }

        public string Post(string path, IDictionary<string, string> fields)
        {
            var response = http.PostAsync(Prefix + path, new FormUrlEncodedContent(fields)).Result;
            return response.Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// Adds a client through POST clients, with every field the management page sends, and
        /// returns its guid from GET clients.
        /// </summary>
        public string AddClient(string clientId, string assessmentType, string timeFrameId = "2",
                                string timeFrameEvent = "")
        {
            var fields = new[] { "firstname", "lastname", "gender_id", "employment_id", "age",
                "marital_status_id", "number_household", "education_id", "income_id",
                "blood_alcohol", "total_arrests", "dui_arrests", "prior_treatments_id",
                "living_situation_id", "mandated", "referral_id", "client_setting_id",
                "country_origin_id", "number_children", "father_country_origin_id",
                "mother_country_origin_id" }.ToDictionary(name => name, name => "1");
            fields["firstname"] = "Rosalind";
            fields["client_id"] = clientId;
            fields["assessment_type"] = assessmentType;
            fields["time_frame_id"] = timeFrameId;
            fields["time_frame_event"] = timeFrameEvent;
            Post("clients", fields);
            return Get("clients").Split('"').Single(line => line.Contains(";" + clientId.Trim() + ";"))
                                 .Split(';')[0];
        }

        public void Dispose()
        {
            server.Stop();
            http.Dispose();
        }
    }
}
