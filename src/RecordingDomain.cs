using System.Diagnostics;

namespace Substantive.ConnectServices.VirtualClassroom;

/// <summary>
/// Represents a recording of a class.
/// </summary>
[DebuggerDisplay("RecordingDomain Id: {Id}")]
public record RecordingDomain
{
    /// <summary>
    /// A connect internal unique identifier.
    /// </summary>
    public Guid Id { get; set; }

    /// <summary>
    /// The unique identifier of the presentation from the upstream provider.
    /// </summary>
    public string ProviderRecordingId { get; set; }

    /// <summary>
    /// The URL of the presentation. This could be a URL pointing to a downloadable MP4 file, 
    /// or any URL requiring authentication to access information about the recording.
    /// </summary>
    public Uri RecordingUrl { get; set; }

    /// <summary>
    /// How long the video lasts.
    /// </summary>
    public TimeSpan Duration { get; set; }
}
