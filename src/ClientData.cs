/*
 * Stores per-client records in a JSON file. ClientData maps "client-" plus a dash-free GUID to a
 * ClientValues string dictionary. It loads the map from the file at construction and rewrites the
 * whole file after every change. Demographics and responses are each serialized to JSON and
 * AES-encrypted with a fresh key and IV. The key and IV are then RSA-encrypted with the public key
 * file. All three values are stored base64-encoded in the client's fields.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace ZenriNix
{
/// <summary>
/// A missing key throws KeyNotFoundException from the indexer. ClientId and Guid let it through,
/// while the other accessors catch it and return "".
/// </summary>
public class ClientValues : Dictionary<string,string>
{
    public string ClientId
    {
        get
        {
            return this["client_id"];
        }
    }
    public string Guid
    {
        get {
            return this["guid"];
        }
    }
    public string AssessmentType
    {
        get
        {
            try
            {
                string at = this["assessment_type"];
                // Only "s4" and "s3" are mapped; any other code, or a missing key, gives "".
                if (at == "s4") return "TELNOTEC-4";
                if (at == "s3") return "TELNOTEC-3";
                return "";
            }
            catch(Exception)
            {
                return "";
            }
        }
    }
    public string Status
    {
        get {
            try
            {
                ClientStatus status;
                // The parse result is not checked; on failure status holds the enum's zero value.
                // Only PENDING and REJECTED produce text.
                Enum.TryParse(this["status"], out status);
                switch (status)
                {
                    case ClientStatus.PENDING:
                        return "Pending";
                    case ClientStatus.REJECTED:
                        return "Rejected";
                    default:
                        return "";
                }
            }
            catch(Exception)
            {
                return "";
            }
        }
    }
    public string StatusDetail
    {
        get {
            try
            {
                return this["status_detail"];
            }
            catch(Exception)
            {
                return "";
            }
        }
    }
    public string Timestamp
    {
        get
        {
            try
            {
                // Seconds since the Unix epoch are converted to local time and formatted with the
                // current culture. For example, "90" gives 1970-01-01 00:01:30 UTC shifted to the
                // local zone. A missing or non-numeric value gives "".
                var epochTime = Convert.ToInt64(this["responses_timestamp"]);
                System.DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
                dtDateTime = dtDateTime.AddSeconds(epochTime);
                dtDateTime = dtDateTime.ToLocalTime();
                return dtDateTime.ToString();
            }
            catch
            {
                return "";
            }
        }
    }
}

    internal class ClientData : IEnumerable<ClientValues>
    {
        /// <summary>
        /// Index 0 is empty, so valid ids start at 1. TimeFrameText bounds-checks against this
        /// array only, so all three arrays must keep the same length.
        /// </summary>
        static string[] TimeFrames = 
                new string[] { "", "The Client's Entire Life",
                                    "The Past Six Months",
                                    "The Past Twelve Months",
                                    "The Six Months Before",
                                    "The Six Months Since"
                             };
        static string[] PronounTimeFrames =
                new string[] { "", "Your Entire Life",
                                    "The Past Six Months",
                                    "The Past Twelve Months",
                                    "The Six Months Before",
                                    "The Six Months Since"
                             };
        static string[] EspPronounTimeFrames =
                new string[] { "", "toda su vida",
                                   "los últimos seis meses",
                                   "los últimos doce meses",
                                   "los seis meses previos",
                                   "los seis meses desde"
                             };
         Dictionary<string, ClientValues>   clientData;
        string                              dataFilename;
        JavaScriptSerializer                jsonSerializer;

        public ClientData(string filename)
        {
            clientData = new Dictionary<string, ClientValues>();
            dataFilename = filename;
            jsonSerializer = new JavaScriptSerializer();
            LoadExistingData();
        }

        public Dictionary<string,ClientValues>.KeyCollection Keys
        {
            get { return clientData.Keys;  }
        }
        public Dictionary<string,ClientValues>.ValueCollection Values
        {
            get { return clientData.Values;  }
        }
        public ClientValues this[string key]
        {
            get { return clientData[key];  }
        }

        public IEnumerator<ClientValues> GetEnumerator()
        {
            return clientData.Values.GetEnumerator();
        }
        System.Collections.IEnumerator
        System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }


        public string ToJson()
        {
            return jsonSerializer.Serialize(clientData);
        }

        public string TimeFrameText(string timeFrameId, bool wantPronoun, string for_lang)
        {
            // int.Parse throws FormatException on non-numeric text.
            return TimeFrameText(int.Parse(timeFrameId), wantPronoun, for_lang);
        }
        public string TimeFrameText(int timeFrameId, bool wantPronoun, string for_lang)
        {
            // For example, id 2 with wantPronoun and "es" gives "los últimos seis meses", while id
            // 6 gives "".
            if (timeFrameId >= TimeFrames.Length) return "";
            if (wantPronoun)
            {
                if (for_lang == "es") return EspPronounTimeFrames[timeFrameId];
                else return PronounTimeFrames[timeFrameId];
            }
            return TimeFrames[timeFrameId];
        }

        public string NewClient(Guid guid, string clientId, 
                                string assessmentType, string timeFrameId, string timeFrameEvent, 
                                string deliveryOption, 
                                string[] demoKeys, 
                                Dictionary<string, string> newData)
        {

            var newClient = new ClientValues();
            var demographics = new Dictionary<string, string>();
            // Removing the dashes leaves 32 hex digits, so the tag holds exactly one dash.
            // DeleteAllClients relies on this when it splits the tag.
            var guidString = guid.ToString().Replace("-", "");
            var tag = "client-" + guidString;
            clientId = clientId.Trim();

            newClient["guid"] = guidString;
            newClient["client_id"] = clientId;
            newClient["assessment_type"] = assessmentType;
            newClient["time_frame_id"] = timeFrameId;
            newClient["time_frame_event"] = timeFrameEvent;
            newClient["delivery_option"] = deliveryOption;
            newClient["status"] = ClientStatus.PENDING.ToString();

            foreach(var key in demoKeys)
            {
                // Every key in demoKeys must be present in newData, or the indexer throws before
                // anything is stored.
                demographics[key] = newData[key];
            }
            // Each call makes a new AES key and IV. The key and IV are RSA-encrypted separately
            // with PKCS#1 v1.5 padding, because RsaEncryptWithParams is passed false.
            var aesResult = Ciphers.AesEncrypt(jsonSerializer.Serialize(demographics));
            newClient["demos"] = Convert.ToBase64String(aesResult.cipherText);
            newClient["demos_key"] = Convert.ToBase64String(Ciphers.RsaEncrypt(aesResult.aesKey));
            newClient["demos_iv"] = Convert.ToBase64String(Ciphers.RsaEncrypt(aesResult.aesIv));

            clientData[tag] = newClient;
            // Each change rewrites the whole map, so the file always mirrors memory after a
            // successful call.
            CommitToDisk();
            return guidString;
        }
        public void DeleteClient(string guidString)
        {
            var tag = "client-" + guidString;
            // Removing an unknown tag changes nothing, but the file is still rewritten.
            clientData.Remove(tag);
            CommitToDisk();
        }
        public void DeleteAllClients()
        {
            clientData.Clear();
            CommitToDisk();
        }
        public void DeleteAllClients(Dictionary<string,string>     except)
        {
            // The keys are copied first because removing entries while enumerating the
            // dictionary's own Keys would throw.
            string[] keyAr = new string[clientData.Keys.Count];
            clientData.Keys.CopyTo(keyAr, 0);
            foreach (var tag in keyAr)
            {
                // The text after the dash is the GUID. Clients whose GUID is in except are kept
                // and marked REJECTED with the given detail; all others are removed.
                var id = tag.Split('-')[1];
                if (except.ContainsKey(id))
                {
                    var client = this.clientData[tag];
                    client["status"] = ClientStatus.REJECTED.ToString();
                    client["status_detail"] = except[id];
                }
                else clientData.Remove(tag);
            }
            CommitToDisk();
        }
        public void StoreResponses(string guidString, Dictionary<string, string>    newData)
        {
            var responses = new Dictionary<string, string>();
            var tag = "client-" + guidString;

            foreach (var k in newData.Keys)
            {
                int result;
                // Pull only the numeric k   # (JSON sends "0": #, "1": #, etc.  JS "0" != C# "0")
                if (int.TryParse(k, out result))
                    responses[k] = newData[k];
            }

            // An unknown GUID throws here, before any encryption or write takes place.
            ClientValues client = clientData[tag];
            var aesResult = Ciphers.AesEncrypt(jsonSerializer.Serialize(responses));
            client["responses"] = Convert.ToBase64String(aesResult.cipherText);
            client["responses_key"] = Convert.ToBase64String(Ciphers.RsaEncrypt(aesResult.aesKey));
            client["responses_iv"] = Convert.ToBase64String(Ciphers.RsaEncrypt(aesResult.aesIv));
            // Stored as whole seconds since the epoch, which Timestamp reads back.
            client["responses_timestamp"] = EpochTimestamp(DateTime.UtcNow).ToString();
            CommitToDisk();
        }

        private bool CommitToDisk()
        {
            var json = jsonSerializer.Serialize(clientData);
            // The file holds one JSON line plus a newline, written as UTF-8 without a BOM.
            // LoadExistingData reads only the first line, which works because the serializer
            // escapes line breaks inside strings.
            File.WriteAllText(dataFilename, json + '\n', new System.Text.UTF8Encoding());
            return true;
        }
        private void LoadExistingData()
        {
            if (File.Exists(dataFilename))
            {
                var fileLines = File.ReadAllLines(dataFilename);
                // An existing but empty file leaves fileLines empty, so this index throws.
                clientData = jsonSerializer.Deserialize<Dictionary<string, ClientValues>>(fileLines[0]);
                return;
            }
            clientData = new Dictionary<string, ClientValues>();
        }

        long EpochTimestamp(DateTime when)
        {
            // Tick subtraction ignores DateTimeKind, so passing UtcNow gives UTC epoch seconds,
            // truncated by integer division. For example, 1970-01-01 00:01:30 gives 90.
            return (when.Ticks - new DateTime(1970, 1, 1).Ticks) / TimeSpan.TicksPerSecond;
        }
    }
}
