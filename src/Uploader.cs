/*
 * Sends every stored client, serialized by ClientData.ToJson, together with the login email and
 * password as a URL-encoded form POST to an upload endpoint. It blocks until the reply body is
 * read and returns it as loosely typed objects from JavaScriptSerializer.
 */
using System.Net.Http;
using System.Web.Script.Serialization;

namespace ZenriNix {
  class Uploader {
    const string DEFAULT_UPLOADS_URL = "https://www.batch-uploads.example/batch";

    public Uploader() {}

    public object UploadBatch(ClientData clientData, string loginEmail,
                              string loginPassword) {
      var javaScriptSerializer = new JavaScriptSerializer();
      var url = UrlForUploads();

      var post_data = new System.Collections.Generic.Dictionary<string, string>();
      post_data["clients"]  = clientData.ToJson();
      post_data["email"]    = loginEmail;
      post_data["password"] = loginPassword;

      using (var client = new HttpClient()) {
        var content = new FormUrlEncodedContent(post_data);
        var response = client.PostAsync(url, content).GetAwaiter().GetResult();
        return javaScriptSerializer.DeserializeObject(
          response.Content.ReadAsStringAsync().GetAwaiter().GetResult());
      }
    }

    /// <summary>
    /// The "server" setting replaces the whole URL when present, so it must name the full batch
    /// endpoint, not just a host.
    /// </summary>
    string UrlForUploads(){
      if (Configuration.Singleton.ContainsSetting("server")) {
        return Configuration.Singleton.Get("server");
      } else {
        return DEFAULT_UPLOADS_URL;
      }
    }
  }
}
