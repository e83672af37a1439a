using Microsoft.Extensions.DependencyInjection;

namespace Substantive.ConnectServices.VirtualClassroom;

/// <summary>
/// Maps a provider value to its adapter. Each adapter is resolved only when its provider is asked
/// for, so a provider that is not configured fails at that call and the other one still works.
/// </summary>
internal class VirtualClassroomAdapterFactory : IVirtualClassroomAdapterFactory
{
    private readonly IServiceProvider serviceProvider;

    public VirtualClassroomAdapterFactory(
        IServiceProvider serviceProvider)
    {
        this.serviceProvider = serviceProvider;
    }

    public IVirtualClassroomAdapter CreateAdapter(VirtualClassroomProvider provider)
    {
        // Any provider value outside these two cases throws NotSupportedException.
        return provider switch
        {
            VirtualClassroomProvider.BrainCert => serviceProvider.GetRequiredService<BrainCertAdapter>(),
            VirtualClassroomProvider.MsTeams => serviceProvider.GetRequiredService<MsTeamsAdapter>(),
            _ => throw new NotSupportedException($"Provider '{provider}' not supported."),
        };
    }
}
