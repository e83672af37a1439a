// Stand-in for Microsoft Graph (v1.0), which cannot be reached from here: an in-process
// HttpMessageHandler that keeps online meetings, the user's OneDrive and SharePoint sites with their
// drives, folders and files in memory, and serves the calls that MsTeamsAdapter makes. Listings come
// in pages of PageSize items, each but the last with an "@odata.nextLink". Anything unknown answers 404
// with Graph's error body. Recording files are added by the caller, as Teams adds
// them after a meeting.
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Web;

namespace Substantive.ConnectServices.VirtualClassroom.Stubs;

public class GraphStandIn : HttpMessageHandler
{
    private readonly Dictionary<string, JsonObject> meetings = [];
    private readonly Dictionary<string, string> siteIdsByKey = [];
    private readonly Dictionary<string, string> siteDriveIds = [];
    // Drive id, then folder path, then the folder with its files.
    private readonly Dictionary<string, Dictionary<string, Folder>> drives = [];

    private sealed record Folder(string Id, List<JsonObject> Files);

    public GraphStandIn() => drives[UserDriveId] = [];

    public string UserDriveId { get; } = NewId();

    /// <summary>How many items a listing holds at most before its next-page link.</summary>
    public int PageSize { get; set; } = 100;

    /// <summary>Adds a SharePoint site, addressed as "hostname:path:", and returns the id of its drive.</summary>
    public string AddSite(string hostname, string path)
    {
        string siteId = NewId(), driveId = NewId();
        siteIdsByKey[$"{hostname}:{path}:"] = siteId;
        siteDriveIds[siteId] = driveId;
        drives[driveId] = [];
        return driveId;
    }

    /// <summary>Adds a file to a folder of a drive, making the folder when it is not there yet.</summary>
    public void AddFile(string driveId, string folderPath, string name)
    {
        Dictionary<string, Folder> folders = drives[driveId];
        if (!folders.TryGetValue(folderPath, out Folder? folder))
        {
            folders[folderPath] = folder = new Folder(NewId(), []);
        }
        string id = NewId();
        folder.Files.Add(new JsonObject
        {
            ["id"] = id,
            ["name"] = name,
            ["webUrl"] = $"https://files.stand-in/{driveId}/{Uri.EscapeDataString(folderPath)}/{Uri.EscapeDataString(name)}",
            ["file"] = new JsonObject(),
        });
    }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        Uri uri = request.RequestUri!;
        string path = uri.AbsolutePath;
        bool post = request.Method == HttpMethod.Post;
        JsonObject? body = post ? JsonNode.Parse(await request.Content!.ReadAsStringAsync(cancellationToken))!.AsObject() : null;
        JsonObject? reply;
        lock (drives)
        {
            reply = Match(path, "/me/onlineMeetings") is not null ? (post ? CreateMeeting(body!) : Page(meetings.Values, uri))
                : Match(path, "/me/onlineMeetings/([^/]+)") is [var meetingId] ? meetings.GetValueOrDefault(meetingId)
                : Match(path, "/me/drive") is not null ? IdOf(UserDriveId)
                : Match(path, "/sites/([^/]+)/drive") is [var siteId] ? IdOf(siteDriveIds.GetValueOrDefault(siteId))
                : Match(path, "/sites/([^/]+)") is [var siteKey] ? IdOf(siteIdsByKey.GetValueOrDefault(siteKey))
                : Match(path, "/drives/([^/]+)/root:/(.+):") is [var driveId, var folderPath] ? FolderByPath(driveId, folderPath)
                : Match(path, "/drives/([^/]+)/items/([^/]+)/children") is [var itemDriveId, var itemId] ? Children(itemDriveId, itemId, uri)
                : null;
        }

        return new HttpResponseMessage(reply is null ? HttpStatusCode.NotFound : post ? HttpStatusCode.Created : HttpStatusCode.OK)
        {
            RequestMessage = request,
            Content = new StringContent(
                (reply ?? new JsonObject { ["error"] = new JsonObject { ["code"] = "itemNotFound", ["message"] = $"'{path}' was not found." } }).ToJsonString(),
                Encoding.UTF8,
                "application/json"),
        };
    }

    private JsonObject CreateMeeting(JsonObject body)
    {
        string id = NewId();
        var meeting = new JsonObject
        {
            ["id"] = id,
            ["subject"] = body["subject"]?.DeepClone(),
            ["startDateTime"] = body["startDateTime"]?.DeepClone(),
            ["endDateTime"] = body["endDateTime"]?.DeepClone(),
            ["joinWebUrl"] = $"https://teams.stand-in/l/meetup-join/{id}",
        };
        meetings[id] = meeting;
        return meeting;
    }

    private JsonObject? FolderByPath(string driveId, string folderPath) =>
        drives.GetValueOrDefault(driveId)?.GetValueOrDefault(folderPath) is { } folder
            ? new JsonObject { ["id"] = folder.Id, ["name"] = folderPath.Split('/')[^1], ["folder"] = new JsonObject { ["childCount"] = folder.Files.Count } }
            : null;

    private JsonObject? Children(string driveId, string itemId, Uri uri) =>
        drives.GetValueOrDefault(driveId)?.Values.FirstOrDefault(folder => folder.Id == itemId) is { } folder ? Page(folder.Files, uri) : null;

    /// <summary>Lists the page of items that the request's "$skiptoken" (the count to skip) starts.</summary>
    private JsonObject Page(ICollection<JsonObject> items, Uri uri)
    {
        int skip = int.TryParse(HttpUtility.ParseQueryString(uri.Query)["$skiptoken"], out int count) ? count : 0;
        JsonObject page = new() { ["value"] = new JsonArray([.. items.Skip(skip).Take(PageSize).Select(item => item.DeepClone())]) };
        if (skip + PageSize < items.Count)
        {
            page["@odata.nextLink"] = $"{uri.GetLeftPart(UriPartial.Path)}?$skiptoken={skip + PageSize}";
        }
        return page;
    }

    private static JsonObject? IdOf(string? id) => id is null ? null : new JsonObject { ["id"] = id };

    /// <summary>Matches a path under /v1.0 whole and returns its captured parts unescaped, or null.</summary>
    private static string[]? Match(string path, string pattern)
    {
        System.Text.RegularExpressions.Match match = Regex.Match(path, $"^/v1.0{pattern}$");
        return match.Success ? [.. match.Groups.Values.Skip(1).Select(group => Uri.UnescapeDataString(group.Value))] : null;
    }

    private static string NewId() => Guid.NewGuid().ToString("N");
}
