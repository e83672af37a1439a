using System.Diagnostics;

namespace Substantive.ConnectServices.VirtualClassroom;

/// <summary>
/// Launch details for an on-demand class session.
/// </summary>
[DebuggerDisplay("ClassLaunchInfo LaunchUrl: {LaunchUrl}")]
public record ClassLaunchInfo
{
    /// <summary>
    /// The URL to redirect the browser for LMS users (students or teachers) 
    /// to join the current live on-demand session.
    /// </summary>
    public string LaunchUrl { get; set; }

    /// <summary>
    /// The scheduled start date and time.
    /// </summary>
    public DateTime StartDateTime { get; set; }

    /// <summary>
    /// The scheduled end date and time.
    /// </summary>
    public DateTime EndDateTime { get; set; }

    /// <summary>
    /// The upstream provider's unique meeting or class identifier.
    /// </summary>
    public string ProviderMeetingId { get; set; }

    /// <summary>
    /// Indicates whether the current session of the provided user is that of a teacher.
    /// </summary>
    public bool IsTeacher { get; set; }
}
