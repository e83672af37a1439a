namespace Substantive.ConnectServices.VirtualClassroom;

/// <summary>
/// Maps a provider value to its adapter. Both adapters come in through the constructor, so each
/// must be registered even when only one provider is configured, or resolving this factory fails.
/// </summary>
internal class VirtualClassroomAdapterFactory : IVirtualClassroomAdapterFactory
{
    private readonly BrainCertAdapter brainCertAdapter;
    private readonly MsTeamsAdapter msTeamsAdapter;

    public VirtualClassroomAdapterFactory(
        BrainCertAdapter brainCertAdapter,
        MsTeamsAdapter msTeamsAdapter)
    {
        this.brainCertAdapter = brainCertAdapter;
        this.msTeamsAdapter = msTeamsAdapter;
    }

    public IVirtualClassroomAdapter CreateAdapter(VirtualClassroomProvider provider)
    {
        // Any provider value outside these two cases throws NotSupportedException.
        return provider switch
        {
            VirtualClassroomProvider.BrainCert => brainCertAdapter,
            VirtualClassroomProvider.MsTeams => msTeamsAdapter,
            _ => throw new NotSupportedException($"Provider '{provider}' not supported."),
        };
    }
}
