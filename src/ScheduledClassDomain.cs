using System.Diagnostics;

namespace Substantive.ConnectServices.VirtualClassroom;

/// <summary>
/// Represents a scheduled class.
/// </summary>
[DebuggerDisplay("ScheduledClassDomain Title: {Title}")]
public record ScheduledClassDomain
{
    /// <summary>
    /// The upstream provider's unique identifier.
    /// </summary>
    public string ProviderId { get; set; }

    /// <summary>
    /// Title of the presentation.
    /// </summary>
    public string Title { get; set; }

    /// <summary>
    /// When the class begins.
    /// </summary>
    public DateTimeOffset StartDateTime { get; set; }

    /// <summary>
    /// When the class ends.
    /// </summary>
    public DateTimeOffset EndDateTime { get; set; }
}
