/*
 * Describes a class to schedule with a title and start and end times; TimeZone and DataCenter are
 * optional and default to empty strings.
 */
using System;

namespace Substantive.ConnectServices.VirtualClassroom;

/// <example>{"Title":"","StartDateTime":"2006-01-02T15:04:05Z","EndDateTime":"2006-01-02T16:04:05Z","TimeZone":"","DataCenter":""}</example>
public record ScheduledClassRequest
{
    public required string Title { get; set; }
    public required DateTime StartDateTime { get; set; }
    public required DateTime EndDateTime { get; set; }
    public string TimeZone { get; set; } = string.Empty;
    public string DataCenter { get; set; } = string.Empty;
}
