/*
 * Validates requests where needed and forwards each virtual classroom operation to the adapter for
 * the chosen provider. Every method asks the adapter factory for an adapter on each call, so an
 * unsupported provider, or one whose integration was not registered, fails only for that call, and
 * each result comes back from the adapter unchanged.
 */
namespace Substantive.ConnectServices.VirtualClassroom;

public class VirtualClassroomService : IVirtualClassroomService
{
    private readonly IVirtualClassroomAdapterFactory adapterFactory;

    public VirtualClassroomService(
        IVirtualClassroomAdapterFactory adapterFactory)
    {
        // A null factory is rejected at construction rather than on the first call.
        this.adapterFactory = adapterFactory ?? throw new ArgumentNullException(nameof(adapterFactory));
    }

    public async Task<ScheduledClassDomain> ScheduleClassAsync(
        VirtualClassroomProvider provider,
        ScheduledClassRequest request, CancellationToken cancellationToken = default)
    {
        // Both checks run before any adapter is resolved, so an invalid request never reaches a
        // provider.
        if (string.IsNullOrWhiteSpace(request.Title))
        {
            throw new ArgumentException("Title cannot be empty.", nameof(request.Title));
        }

        // Equal times count as invalid: a start and an end both at 10:00 throw here.
        if (request.StartDateTime >= request.EndDateTime)
        {
            throw new ArgumentException("Start time must be before end time.");
        }

        var adapter = adapterFactory.CreateAdapter(provider);
        // ConfigureAwait(false) skips resuming on a captured context, since nothing after the
        // await needs it.
        return await adapter.ScheduleLiveClassAsync(request, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Unlike scheduling, this and the remaining methods do no checks of their own and leave the
    /// filter, class id, launch request and search to the adapter.
    /// </summary>
    public async Task<List<ScheduledClassDomain>> ListClassesAsync(
        VirtualClassroomProvider provider,
        ScheduledClassFilterRequest request,
        CancellationToken cancellationToken = default)
    {
        var adapter = adapterFactory.CreateAdapter(provider);
        return await adapter.ListClassesAsync(request, cancellationToken).ConfigureAwait(false);
    }

    public async Task<ScheduledClassDomain> GetClassAsync(
        VirtualClassroomProvider provider,
        string classId,
        CancellationToken cancellationToken = default)
    {
        var adapter = adapterFactory.CreateAdapter(provider);
        return await adapter.GetClassAsync(classId, cancellationToken).ConfigureAwait(false);
    }

    public async Task<ClassLaunchInfo> GetLaunchUrlAsync(
        VirtualClassroomProvider provider,
        LaunchUrlRequest launchUrlRequest,
        CancellationToken cancellationToken = default)
    {
        var adapter = adapterFactory.CreateAdapter(provider);
        return await adapter.GetLaunchUrlAsync(launchUrlRequest, cancellationToken).ConfigureAwait(false);
    }

    public async Task<List<RecordingDomain>> GetClassRecordingsAsync(
        VirtualClassroomProvider provider,
        string classId,
        string? search = null,
        CancellationToken cancellationToken = default)
    {
        var adapter = adapterFactory.CreateAdapter(provider);
        return await adapter.GetClassRecordingsAsync(classId, search, cancellationToken).ConfigureAwait(false);
    }
}
