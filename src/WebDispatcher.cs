/*
 * Routes each HttpListener request to a handler by its HTTP method and third URL segment and
 * returns the response body as bytes. SetContentType first picks a content type from the last
 * segment, and some handlers then override it. Handlers read and change one ClientData store,
 * render screening pages from templates under assets, and serve static files. A management flag
 * gates the manage page and client deletion, and rendering a screener lowers it. UploadClients
 * hands the store to Uploader and trims it according to the server's status.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Collections.Generic;
using System.Web;
using System.Web.Script.Serialization;
using System.Text;

namespace ZenriNix {

  public enum ClientStatus { PENDING, REJECTED }

  class WebDispatcher {

    public AppController Controller;
    private JavaScriptSerializer jsonSerializer;
    private ClientData clientData;
    /// <summary>
    /// Changed only by ActivateManagement, DeactivateManagement and Screener; ManageClients and
    /// DeleteClient refuse to act while it is false.
    /// </summary>
    bool management_active;

    /// <summary>
    /// Demographic form fields for s4 clients and, through DemoFieldNames, for any assessment type
    /// other than a2 or esp.
    /// </summary>
    string [] s4demoFieldNames = { "client_id", "firstname", "lastname", "gender_id",
                                 "employment_id", "age",
                                 "marital_status_id", "number_household",
                                 "education_id", "income_id", "blood_alcohol",
                                 "total_arrests", "dui_arrests",
                                 "prior_treatments_id", "mandated",
                                 "referral_id", "client_setting_id",
                                 "time_frame_id", "time_frame_event" };

    /// <summary>
    /// Same as the s4 list with living_situation_id added before mandated.
    /// </summary>
    string [] a2demoFieldNames = { "client_id", "firstname", "lastname", "gender_id",
                                 "employment_id", "age",
                                 "marital_status_id", "number_household",
                                 "education_id", "income_id", "blood_alcohol",
                                 "total_arrests", "dui_arrests",
                                 "prior_treatments_id", "living_situation_id",
                                 "mandated",
                                 "referral_id", "client_setting_id",
                                 "time_frame_id", "time_frame_event" };

    /// <summary>
    /// Country-of-origin and number_children fields take the place of the household, income,
    /// alcohol, arrest and prior-treatment fields of the other lists.
    /// </summary>
    string [] espDemoFieldNames = { "client_id", "firstname", "lastname", "gender_id",
      "employment_id", "country_origin_id", "age", "marital_status_id", "number_children",
      "education_id", "father_country_origin_id", "mother_country_origin_id", "mandated",
      "referral_id", "client_setting_id", "time_frame_id", "time_frame_event" };

    public WebDispatcher(){
      // Every handler works on this one ClientData instance.
      clientData = new ClientData("Stg.txt");
      jsonSerializer = new JavaScriptSerializer();
      management_active = false;
    }

    /// <summary>
    /// Segments keep their trailing slash, so /app/clients/delete gives "/", "app/", "clients/",
    /// "delete"; the first path segment is never inspected. A bare /app/clients ends in "clients"
    /// without a slash, which is why listing and creation match "clients" while the POST
    /// sub-actions match "clients/".
    /// </summary>
    public byte[] HandleRequest(HttpListenerContext ctx) {
      var request = ctx.Request;
      SetContentType(request, ctx);
      if (request.HttpMethod == "GET") {
        if (request.Url.Segments[2] == "clients") {
          return ListClients(request);
        } else if (request.Url.Segments[2] == "manage.html") {
          return ManageClients(request);
        } else if (request.Url.Segments[2] == "screen.html") {
          return Screener(request);
        } else if (request.Url.Segments[2] == "screen_time") {
          // The last segment has no known extension, so SetContentType chose JSON; the plain
          // sentence is sent as HTML instead.
          ctx.Response.ContentType = "text/html; charset=utf-8";
          return ScreenTime(request);
        } else if ( (request.Url.Segments[2] == "assets/") &&
                    !request.Url.Segments[3].EndsWith("/") ) {
          return StaticAsset(request.Url.Segments[3]);
        } else if ( (request.Url.Segments[2] == "assets/") &&
                    (request.Url.Segments[3] == "jqq/") ) {
          return AssetsJqq(request, ctx);
        } else {
          return Encoding.UTF8.GetBytes("{\"status\": \"ERR Bad resource\"}\n");
        }
      } else if (request.HttpMethod == "POST") {
        if (request.Url.Segments[2] == "clients/" &&
            request.Url.Segments[3] == "delete") {
          return DeleteClient(request);
        } else if (request.Url.Segments[2] == "clients/" &&
                   request.Url.Segments[3] == "resp") {
          ctx.Response.ContentType = "text/html; charset=utf-8";
          return StoreResponses(request);
        } else if (request.Url.Segments[2] == "clients/" &&
                   request.Url.Segments[3] == "upload") {
          return UploadClients(request);
        } else if (request.Url.Segments[2] == "clients") {
          return NewClient(request);
        } else {
          return Encoding.UTF8.GetBytes("{\"status\": \"ERR Bad resource\"}\n");
        }
      } else {
        return Encoding.UTF8.GetBytes("{\"status\": \"ERR Bad resource\"}\n");
      }
    }

    public void ActivateManagement() {
      management_active = true;
    }

    public void DeactivateManagement() {
      management_active = false;
    }

    /// <summary>
    /// A last segment of screen.html gives HTML and app.js gives JavaScript, while clients or
    /// delete, having no known extension, fall through to JSON.
    /// </summary>
    void SetContentType(HttpListenerRequest request, HttpListenerContext ctx) {
      var file = request.Url.Segments.Last();
      if (file.EndsWith(".html")) {
        ctx.Response.ContentType = "text/html; charset=utf-8";
      } else if (file.EndsWith(".js")) {
        ctx.Response.ContentType = "text/javascript;";
      } else if (file.EndsWith(".css")) {
        ctx.Response.ContentType = "text/css;";
      } else if (file.EndsWith(".jpg") || file.EndsWith(".jpeg")) {
        ctx.Response.ContentType = "image/jpeg";
      } else if (file.EndsWith(".png")) {
        ctx.Response.ContentType = "image/png";
      } else if (file.EndsWith(".gif")) {
        ctx.Response.ContentType = "image/gif";
      } else {
        ctx.Response.ContentType = "application/json; charset=utf-8";
      }
    }

    /// <summary>
    /// Controller must be set before a manage request arrives while management is active, because
    /// it is notified before manage.html is read.
    /// </summary>
    byte[] ManageClients(HttpListenerRequest request) {
      if (management_active) {
        Controller.DispatcherContacted();
        return StaticAsset("manage.html");
      } else {
        return Encoding.UTF8.GetBytes("To manage your clients please return " +
        "to the main window and enter your PIN.");
      }
    }

    /// <summary>
    /// The guid is the text between the first and second '=' of the query, so ?tk=abc yields abc
    /// and the record stored under client-abc.
    /// </summary>
    byte[] Screener(HttpListenerRequest request) {
      var guidString = request.Url.Query.Split('=')[1];
      var client     = clientData["client-" + guidString];
      var assessmentType = client["assessment_type"];
      var jsLang     = AssessmentLanguage(assessmentType);

      string timeFrameText =
        clientData.TimeFrameText(client["time_frame_id"], true, jsLang);

      // Time frames 4 and 5 carry free text in time_frame_event, which is appended to the
      // localized label before the whole string is upper-cased for the template.
      if (client["time_frame_id"] == "4" || client["time_frame_id"] == "5") {
        timeFrameText = timeFrameText + " " + client["time_frame_event"];
      }
      timeFrameText = timeFrameText.ToUpper();

      String htmlToEmbed;
      if (client["assessment_type"] == "esp") {
        htmlToEmbed = File.ReadAllText("assets/esp_screen.html");
      } else {
        htmlToEmbed = File.ReadAllText("assets/screen.html");
      }

      htmlToEmbed = htmlToEmbed.Replace("<%= @tk_jsvar %>", guidString);
      htmlToEmbed = htmlToEmbed.Replace("<%= @assessment_type %>", assessmentType);
      htmlToEmbed = htmlToEmbed.Replace("<%= @jslang %>", jsLang);

      htmlToEmbed = htmlToEmbed.Replace("<%= @assessment_title %>",
                                        AssessmentTitle(assessmentType));

      htmlToEmbed = htmlToEmbed.Replace("<%= @time_frame %>", timeFrameText);
      // Opening a screener ends any management session, so managing or deleting clients afterwards
      // needs ActivateManagement to run again.
      DeactivateManagement();
      return Encoding.UTF8.GetBytes(htmlToEmbed);
    }

    byte[] ScreenTime(HttpListenerRequest request) {
      // Only the first query parameter is read: ?tk=abc&lang=x gives abc.
      var guidString = request.Url.Query.Split('&')[0].Split('=')[1];
      var client     = clientData["client-" + guidString];
      if (client["assessment_type"] == "esp") {
         return Encoding.UTF8.GetBytes("Este cuestionario está diseñado para ser completado en menos de una hora. Si está teniendo dificultades para completarlo dentro del espacio de una hora, por favor hable con su consejero.");
      } else {
         return Encoding.UTF8.GetBytes("This questionnaire is meant to be completed in less than an hour. If you are having trouble completing the questionnaire in an hour, please talk to your counselor.");
      }
    }

    byte[] AssetsJqq(HttpListenerRequest request, HttpListenerContext ctx) {
      if (request.Url.Segments[4] == "questions.js") {
        // Takes the third piece of the query split on '=', so ?v=1&tk=abc yields abc; the guid has
        // to be the second parameter's value and the first value must contain no '='.
        var guidString = request.Url.Query.Split('=')[2];
        return QuestionsJs(guidString);
      } else {
        return StaticAsset(request.Url.Segments[4], "jqq/");
      }
    }

    string AssessmentLanguage(string assessmentType) {
      if (assessmentType == "esp") {
        return "es";
      } else {
        return "en";
      }
    }

    string AssessmentTitle(string assessmentType) {
      if (assessmentType == "s4") {
        return "The TELNOTEC-4 Adult Questionnaire";
      } else if (assessmentType == "a2") {
        return "The TELNOTEC-A2 Adolescent Questionnaire";
      } else if (assessmentType == "esp") {
        return "El TELNOTEC en español";
      } else {
        return "The TELNOTEC Questionnaire";
      }
    }

    /// <summary>
    /// s4 and any unrecognized assessment type get the default questions.js.
    /// </summary>
    byte[] QuestionsJs(string guidString) {
      ClientValues client = clientData["client-" + guidString];
      if (client["assessment_type"] == "a2") {
        return StaticAsset("a2-questions.js", "jqq/");
      } else if (client["assessment_type"] == "esp") {
        return StaticAsset("esp-questions.js", "jqq/");
      } else {
        return StaticAsset("questions.js", "jqq/");
      }
    }

    byte[] StaticAsset(string assetFilename) {
      return StaticAsset(assetFilename, "");
    }

    /// <summary>
    /// Resolves the name against the full path of the assets folder and throws
    /// FileNotFoundException when the result lies outside it, as ../other.txt would; case is
    /// ignored in that check. A missing file inside the folder surfaces from File.ReadAllBytes.
    /// </summary>
    byte[] StaticAsset(string assetFilename, string subFolder) {
      var assetsRoot = Path.GetFullPath("assets") + Path.DirectorySeparatorChar;
      var fullPath = Path.GetFullPath(Path.Combine(assetsRoot, subFolder + assetFilename));
      if (!fullPath.StartsWith(assetsRoot, StringComparison.OrdinalIgnoreCase)) {
        throw new FileNotFoundException("Asset not found.", assetFilename);
      }
      return File.ReadAllBytes(fullPath);
    }

    /// <summary>
    /// Returns an error before any network call when either credential is absent or empty.
    /// Otherwise the server's status decides what happens locally: ERR keeps the store and relays
    /// the message, PARTIAL calls DeleteAllClients with a map built from the persist list, and any
    /// other status calls DeleteAllClients with no map.
    /// </summary>
    byte[] UploadClients(HttpListenerRequest request) {
      var serializedResult = new Dictionary<object,object>();
      var email = "";
      var password = "";

      var post_data = ParsePost(request);
      if (post_data.ContainsKey("login_email")) {
        email = post_data["login_email"];
      }
      if (post_data.ContainsKey("login_password")) {
        password = post_data["login_password"];
      }

      if(email == "" || password == "") {
        serializedResult["status"] = "ERR";
        serializedResult["message"] = "Missing email/password, upload cancelled.";
        return Encoding.UTF8.GetBytes(jsonSerializer.Serialize(serializedResult));
      }

      var uploader = new Uploader();
      Dictionary<string, object> raw_result;
      raw_result  = uploader.UploadBatch(clientData, email, password)
                            as Dictionary<string, object>;
      // The reply is cast to a string-keyed dictionary and read for status, message, persist and
      // notes, so the server must answer with a JSON object.
      var status_str = raw_result["status"] as string;

      if (status_str == "ERR") {
        serializedResult["status"] = "ERR";
        serializedResult["message"] = raw_result["message"] as string;
      } else if (status_str == "PARTIAL") {
        // PersistedListForBrowser runs after DeleteAllClients and looks each persisted guid up in
        // the store, so those clients have to still be present at that point.
        var keepers = KeepersFromServerResult((Array)raw_result["persist"]);
        clientData.DeleteAllClients(keepers);
        serializedResult["status"] = "PARTIAL";
        serializedResult["persisted"] = PersistedListForBrowser((Array)raw_result["persist"]);
        serializedResult["notes"] = raw_result["notes"] as Array;
      } else {
        clientData.DeleteAllClients();
        serializedResult["status"] = "OK";
        serializedResult["notes"] = raw_result["notes"] as Array;
      }
      return Encoding.UTF8.GetBytes(jsonSerializer.Serialize(serializedResult));
    }

    /// <summary>
    /// Each persist entry is a two-element array; a repeated guid keeps its later value. For
    /// [["abc","17"]] the map is abc -&gt; 17.
    /// </summary>
    Dictionary<string, string> KeepersFromServerResult(Array persist) {
      Dictionary<string, string> result = new Dictionary<string, string>();
      foreach(Array pair in persist) {
        var guidString = (string)pair.GetValue(0);
        var client_id = (string)pair.GetValue(1);
        result[guidString] = client_id;
      }
      return result;
    }

    /// <summary>
    /// Pairs each persisted client's local ClientId with the second element of its entry, so
    /// [["abc","17"]] becomes [[ClientId of client-abc, "17"]].
    /// </summary>
    List<Array> PersistedListForBrowser(Array persist) {
      var result = new List<Array>();
      foreach(Array pair in persist) {
        var guidString = (string)pair.GetValue(0);
        var persisted = new List<string>();
        ClientValues client = clientData["client-" + guidString];
        persisted.Add(client.ClientId);
        persisted.Add((string)pair.GetValue(1));
        result.Add(persisted.ToArray());
      }
      return result;
    }

    byte[] ListClients(HttpListenerRequest request) {
      var statusLines = MakeStatusLines();
      var resultJson = jsonSerializer.Serialize(statusLines);
      return Encoding.UTF8.GetBytes(resultJson);
    }

    List<string> MakeStatusLines() {
      var statusLines = new List<string>();
      foreach(var key in clientData.Keys) {
        statusLines.Add(MakeOneStatusLine(clientData[key]));
      }
      return statusLines;
    }

    /// <summary>
    /// Produces guid;client_id;assessment_type;flag, where flag is true once a responses entry
    /// exists, for example g1;C-12;a2;false.
    /// </summary>
    string MakeOneStatusLine(Dictionary<string, string> status) {
      var result = status["guid"] + ";" + status["client_id"] + ";" +
                   status["assessment_type"];
      return result + ";" + (status.ContainsKey("responses") ? "true" : "false");
    }

    /// <summary>
    /// The form must contain client_id, assessment_type, time_frame_id and time_frame_event; the
    /// whole form is passed on with the field list for the type, and a fresh random guid identifies
    /// the client.
    /// </summary>
    byte[] NewClient(HttpListenerRequest request) {
      var post_data = ParsePost(request);

      // Create a new client
      clientData.NewClient(Guid.NewGuid(), post_data["client_id"],
                           post_data["assessment_type"],
                           post_data["time_frame_id"],
                           post_data["time_frame_event"], "togo",
                           DemoFieldNames(post_data["assessment_type"]),
                           post_data);
      return Encoding.UTF8.GetBytes("{\"status\": \"OK\"}\n");
    }

    /// <summary>
    /// a2 and esp have their own lists; s4 and every other value share the s4 list.
    /// </summary>
    string[] DemoFieldNames(string assessmentType) {
      if (assessmentType == "a2") {
        return a2demoFieldNames;
      } else if (assessmentType == "esp") {
        return espDemoFieldNames;
      } else {
        return s4demoFieldNames;
      }
    }

    /// <summary>
    /// Without an active management session nothing is read or deleted. The tk value is passed to
    /// DeleteClient as is, whereas lookups elsewhere prefix it with client-.
    /// </summary>
    byte[] DeleteClient(HttpListenerRequest request) {
      if (!management_active) {
        return Encoding.UTF8.GetBytes("{\"status\": \"ERR Enter your PIN\"}\n");
      }
      var post_data = ParsePost(request);
      // delete a client
      clientData.DeleteClient(post_data["tk"]);
      return Encoding.UTF8.GetBytes("{\"status\": \"OK\"}\n");
    }

    /// <summary>
    /// The record is fetched before StoreResponses runs and is used only for its assessment type,
    /// which picks the language of the confirmation page.
    /// </summary>
    byte[] StoreResponses(HttpListenerRequest request) {
      var post_data = ParsePost(request);
      var guidString = post_data["tk"];
      var client = clientData["client-" + guidString];
      clientData.StoreResponses(guidString, post_data);

      var closeButton = "Close Window";
      var bodyText = "<body>\n";
      if (client["assessment_type"] == "esp") {
        bodyText = bodyText + "Su cuestionario está completo y sus resultados" +
          " le serán enviados a su consejero.";
        closeButton = "Close Window";
      } else {
        bodyText = bodyText + "Your questionnaire is now complete and your" +
          " results will be sent to your counselor."; 
        closeButton = "Close Window";
      }

      bodyText = bodyText + "\n<br><br><input type=\"button\" onclick=\"javas" +
        "cript:self.close();\" name=\"closeWindow\" value=\"" + closeButton +
        "\" />\n</body>\n";

      return Encoding.UTF8.GetBytes(bodyText);
    }

    /// <summary>
    /// Reads the whole body and splits it on '&amp;' and then '='; only values are URL-decoded and
    /// a repeated key keeps its last value. For tk=ab%20c&amp;x=1 the result is tk -&gt; "ab c", x
    /// -&gt; "1". Each handler calls it once, since it reads the request stream to its end.
    /// </summary>
    Dictionary<string,string> ParsePost(HttpListenerRequest request) {
      var post_data = new Dictionary<string,string>();
      string rawPostData = new StreamReader(request.InputStream).
        ReadToEnd();
      string [] pairs;
      foreach (var rawPair in rawPostData.Split('&')) {
        pairs = rawPair.Split('=');
        post_data[pairs[0]] = HttpUtility.UrlDecode(pairs[1]);
      }
      return post_data;
    }
  }

  //
  // This next bit is a bit hackish, but it's pretty easy. The C# compiler
  // substitutes
  //
  // Version.VERSION
  //
  // with its defined value everywhere this string appears. We don't get
  // the performance hit of a string concat, since it's done at compile-time.
  //
  internal static class Version {
    public const string VERSION = ".008";
  }
}
