using System.Text;
using System.Text.Json.Nodes;

namespace Substantive.ConnectServices.VirtualClassroom;

/// <summary>
/// BrainCert answers with one flat JSON object. This handler rewrites it into the shape that
/// <see cref="BrainCertApiResponse{T}"/> reads: the status and the error stay on top, and every
/// other field moves under `data`.
/// </summary>
internal class BrainCertRewriteResponseHandler : DelegatingHandler
{
    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        HttpResponseMessage response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
        string body = await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);

        JsonObject data = JsonNode.Parse(body)!.AsObject();
        JsonObject rewritten = [];
        foreach (string name in data.Select(field => field.Key).Where(IsTopLevel).ToList())
        {
            JsonNode? value = data[name];
            data.Remove(name);
            rewritten[name.ToLowerInvariant()] = value;
        }
        rewritten["data"] = data;

        response.Content = new StringContent(rewritten.ToJsonString(), Encoding.UTF8, "application/json");
        return response;
    }

    private static bool IsTopLevel(string name) =>
        name.Equals("status", StringComparison.OrdinalIgnoreCase) ||
        name.Equals("error", StringComparison.OrdinalIgnoreCase);
}
