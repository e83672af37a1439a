using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Substantive.ConnectServices.VirtualClassroom.Stubs;

namespace Substantive.ConnectServices.VirtualClassroom.Tests;

/// <summary>
/// Starts a host as a back end would, with the library registered and its HTTP pointed at the
/// stand-ins, and hands out the service from a scope.
/// </summary>
public abstract class HostedServiceTests : IDisposable
{
    protected const string ApiKey = "braincert-key";
    protected readonly BrainCertStandIn BrainCert = new(ApiKey);
    protected readonly GraphStandIn Graph = new();
    private readonly List<IDisposable> started = [];

    protected static void BrainCertOnly(VirtualClassroomOptions options) =>
        options.BrainCertIntegrationOptions = new BrainCertOptions { ApiKey = ApiKey };

    protected static void MsTeamsOnly(VirtualClassroomOptions options) =>
        options.MsTeamsOptions = new MsTeamsOptions { TenantId = "tenant", ClientId = "client", ClientSecret = "secret" };

    protected static void BothProviders(VirtualClassroomOptions options)
    {
        BrainCertOnly(options);
        MsTeamsOnly(options);
    }

    protected async Task<IVirtualClassroomService> StartAsync(Action<VirtualClassroomOptions> configure)
    {
        // The empty builder adds no default configuration or logging, so the machine's environment
        // can't change the outcome.
        HostApplicationBuilder builder = Host.CreateEmptyApplicationBuilder(null);
        builder.Services.AddVirtualClassroomService(configure);
        builder.Services.UseStandIns(BrainCert, Graph);
        IHost host = builder.Build();
        // The host is recorded before it starts, so it is still disposed when validation makes
        // StartAsync throw.
        started.Add(host);
        await host.StartAsync();
        IServiceScope scope = host.Services.CreateScope();
        started.Add(scope);
        return scope.ServiceProvider.GetRequiredService<IVirtualClassroomService>();
    }

    protected static ScheduledClassRequest Class(string title, DateTime start) =>
        new() { Title = title, StartDateTime = start, EndDateTime = start.AddHours(1) };

    public void Dispose()
    {
        // Reversing the list disposes each scope before the host it came from.
        started.Reverse();
        started.ForEach(disposable => disposable.Dispose());
        GC.SuppressFinalize(this);
    }
}
