/*
 * Query options for listing scheduled classes, paged by StartLimit and Limit.
 */
using Refit;

namespace Substantive.ConnectServices.VirtualClassroom;

public record ScheduledClassFilterRequest
{
    [BooleanQuery(Format.OneZero)] public bool IsPublished { get; set; }
    [AliasAs("limitstart")] public int StartLimit { get; set; }
    /// <summary>
    /// Ten items per page unless the caller sets another size.
    /// </summary>
    [AliasAs("limit")] public int Limit { get; set; } = 10;
    [AliasAs("search")] public string? SearchTerm { get; set; }
}
