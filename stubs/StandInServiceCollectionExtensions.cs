// Wiring for the tests and the example, not a stand-in itself: points the library's HTTP clients at
// the in-process stand-ins by host name, and registers the sign-in stand-in in place of the real one.
using Azure.Identity;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Http;

namespace Substantive.ConnectServices.VirtualClassroom.Stubs;

public static class StandInServiceCollectionExtensions
{
    /// <summary>Call after AddVirtualClassroomService.</summary>
    public static IServiceCollection UseStandIns(this IServiceCollection services, BrainCertStandIn brainCert, GraphStandIn graph)
    {
        services.ConfigureAll<HttpClientFactoryOptions>(options =>
            options.HttpMessageHandlerBuilderActions.Add(builder => builder.PrimaryHandler = new HostRouter(brainCert, graph)));
        return services.AddSingleton<ClientSecretCredential>(new StandInCredential());
    }

    private sealed class HostRouter(BrainCertStandIn brainCert, GraphStandIn graph) : HttpMessageHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            HttpMessageHandler standIn = request.RequestUri!.Host switch
            {
                "api.braincert.com" => brainCert,
                "graph.microsoft.com" => graph,
                var host => throw new InvalidOperationException($"No stand-in serves '{host}'."),
            };
            return new HttpMessageInvoker(standIn, disposeHandler: false).SendAsync(request, cancellationToken);
        }
    }
}
