// Stand-in for BrainCert's REST API (v2), which cannot be reached from here: an in-process
// HttpMessageHandler that keeps classes and recordings in memory and answers the five calls of
// IBrainCertApi as BrainCert does, with one flat JSON object holding `Status` and the reply's fields.
using System.Collections.Specialized;
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Web;

namespace Substantive.ConnectServices.VirtualClassroom.Stubs;

public record BrainCertClass(int ClassId, string Title, string StartTime, string EndTime, int TimeZone, int DataCenter, bool IsPublished);

public record BrainCertRecording(int RecordingId, int ClassId, string RecordingUrl, TimeSpan Duration);

public class BrainCertStandIn(string apiKey) : HttpMessageHandler
{
    private const string TimeFormat = "yyyy-MM-dd hh:mm tt";
    private readonly List<BrainCertClass> classes = [];
    private readonly List<BrainCertRecording> recordings = [];

    public IReadOnlyList<BrainCertClass> Classes => classes;

    /// <summary>Adds a recording of a class, as BrainCert does once a live class has been recorded.</summary>
    public void AddRecording(int classId, string recordingUrl, TimeSpan duration) =>
        recordings.Add(new BrainCertRecording(recordings.Count + 1, classId, recordingUrl, duration));

    protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        NameValueCollection query = HttpUtility.ParseQueryString(request.RequestUri!.Query);
        JsonObject reply;
        lock (classes)
        {
            reply = query["apikey"] != apiKey ? Error("Invalid API key.") : request.RequestUri.AbsolutePath switch
            {
                "/v2/schedule" when request.Method == HttpMethod.Post => Schedule(query),
                "/v2/classlist" => List(query),
                "/v2/getclass" => WithClass(query, found => Ok(ClassJson(found))),
                "/v2/getclasslaunch" => WithClass(query, found => Launch(request.RequestUri, found, query)),
                "/v2/getclassrecording" => WithClass(query, found => Recordings(found, query["search"])),
                _ => Error("Unknown API method."),
            };
        }
        return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK)
        {
            RequestMessage = request,
            Content = new StringContent(reply.ToJsonString(), Encoding.UTF8, "application/json"),
        });
    }

    private JsonObject Schedule(NameValueCollection query)
    {
        if (string.IsNullOrWhiteSpace(query["title"]) || !IsBrainCertTime(query["start_time"]) || !IsBrainCertTime(query["end_time"]))
        {
            return Error("A title, a start_time and an end_time in the format 'yyyy-MM-dd hh:mm tt' are required.");
        }
        var scheduled = new BrainCertClass(classes.Count + 1, query["title"]!, query["start_time"]!, query["end_time"]!,
            Number(query, "timezone"), Number(query, "datacenter"), false);
        classes.Add(scheduled);
        return Ok(ClassJson(scheduled));
    }

    private JsonObject List(NameValueCollection query)
    {
        bool published = query["isPublished"] == "1";
        string search = query["search"] ?? "";
        int limit = Number(query, "limit");
        IEnumerable<BrainCertClass> page = classes
            .Where(c => c.IsPublished == published && c.Title.Contains(search, StringComparison.OrdinalIgnoreCase))
            .Skip(Number(query, "limitstart"))
            .Take(limit > 0 ? limit : int.MaxValue);
        return Ok(new JsonObject { ["classes"] = new JsonArray([.. page.Select(ClassJson)]) });
    }

    private static JsonObject Launch(Uri requestUri, BrainCertClass found, NameValueCollection query)
    {
        string role = bool.Parse(query["isTeacher"] ?? "False") ? "1" : "0";
        string launchUrl = $"{requestUri.GetLeftPart(UriPartial.Authority)}/live/launch?class_id={found.ClassId}&isTeacher={role}"
            + $"&userId={Uri.EscapeDataString(query["userId"] ?? "")}&userName={Uri.EscapeDataString(query["userName"] ?? "")}";
        return Ok(new JsonObject { ["launchurl"] = launchUrl });
    }

    private JsonObject Recordings(BrainCertClass found, string? search)
    {
        IEnumerable<JsonNode> matching = recordings
            .Where(r => r.ClassId == found.ClassId && r.RecordingUrl.Contains(search ?? "", StringComparison.OrdinalIgnoreCase))
            .Select(r => new JsonObject
            {
                ["recording_id"] = r.RecordingId,
                ["recording_url"] = r.RecordingUrl,
                ["duration"] = r.Duration.ToString("c", CultureInfo.InvariantCulture),
            });
        return Ok(new JsonObject { ["recordings"] = new JsonArray([.. matching]) });
    }

    private JsonObject WithClass(NameValueCollection query, Func<BrainCertClass, JsonObject> reply)
    {
        BrainCertClass? found = classes.Find(c => c.ClassId.ToString(CultureInfo.InvariantCulture) == query["class_id"]);
        return found is null ? Error("Class not found.") : reply(found);
    }

    private static JsonObject ClassJson(BrainCertClass c) => new()
    {
        ["class_id"] = c.ClassId,
        ["title"] = c.Title,
        ["start_time"] = c.StartTime,
        ["end_time"] = c.EndTime,
        ["timezone"] = c.TimeZone.ToString(CultureInfo.InvariantCulture),
    };

    private static int Number(NameValueCollection query, string name) =>
        int.Parse(query[name] ?? "0", CultureInfo.InvariantCulture);

    private static bool IsBrainCertTime(string? time) =>
        DateTime.TryParseExact(time, TimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out _);

    private static JsonObject Ok(JsonObject fields)
    {
        fields.Insert(0, "Status", "OK");
        return fields;
    }

    private static JsonObject Error(string message) => new() { ["Status"] = "error", ["error"] = message };
}
