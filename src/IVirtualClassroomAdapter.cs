/*
 * Defines the provider-neutral contracts for virtual classrooms. There is an adapter per provider
 * exposing schedule, list, get, launch and recording calls. A factory picks the adapter for a
 * VirtualClassroomProvider value, and a service takes that provider on each call. Class ids are
 * strings at this level while the BrainCert API takes int ids, so its adapter has to convert them.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;

namespace Substantive.ConnectServices.VirtualClassroom;

public interface IVirtualClassroomAdapter
{
    Task<ScheduledClassDomain> ScheduleLiveClassAsync(ScheduledClassRequest scheduledClassRequest, CancellationToken cancellationToken = default);
    Task<List<ScheduledClassDomain>> ListClassesAsync(ScheduledClassFilterRequest filter, CancellationToken cancellationToken = default);
    /// <summary>
    /// A string id here becomes the int class_id of the BrainCert endpoint, so a non-numeric id
    /// cannot reach that API as is.
    /// </summary>
    Task<ScheduledClassDomain> GetClassAsync(string classId, CancellationToken cancellationToken = default);
    Task<ClassLaunchInfo> GetLaunchUrlAsync(LaunchUrlRequest launchUrlRequest, CancellationToken cancellationToken = default);
    Task<List<RecordingDomain>> GetClassRecordingsAsync(string classId, string search = null, CancellationToken cancellationToken = default);
}

public interface IVirtualClassroomAdapterFactory
{
    /// <summary>
    /// Selection is by enum value, letting one service instance route each call to a different
    /// provider.
    /// </summary>
    IVirtualClassroomAdapter CreateAdapter(VirtualClassroomProvider provider);
}

public interface IVirtualClassroomService
{
    /// <summary>
    /// The service names this ScheduleClassAsync while the adapter names it ScheduleLiveClassAsync,
    /// so a search for one name misses the other.
    /// </summary>
    Task<ScheduledClassDomain> ScheduleClassAsync(VirtualClassroomProvider provider, ScheduledClassRequest request, CancellationToken cancellationToken = default);

    Task<List<ScheduledClassDomain>> ListClassesAsync(VirtualClassroomProvider provider, ScheduledClassFilterRequest request, CancellationToken cancellationToken = default);

    Task<ScheduledClassDomain> GetClassAsync(VirtualClassroomProvider provider, string classId, CancellationToken cancellationToken = default);

    Task<ClassLaunchInfo> GetLaunchUrlAsync(VirtualClassroomProvider provider, LaunchUrlRequest launchUrlRequest, CancellationToken cancellationToken = default);

    Task<List<RecordingDomain>> GetClassRecordingsAsync(VirtualClassroomProvider provider, string classId, string search = null, CancellationToken cancellationToken = default);
}
