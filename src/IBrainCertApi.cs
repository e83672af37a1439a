/*
 * Declares the BrainCert HTTP endpoints for Refit, which generates the client implementation. Each
 * parameter becomes a query field named by its AliasAs attribute. Each JSON reply is parsed into a
 * BrainCertApiResponse wrapper around the endpoint's data type.
 */
using Refit;

namespace Substantive.ConnectServices.VirtualClassroom;

/// <summary>
/// Set on the interface, so it applies to every request, including the GET calls that carry no
/// body.
/// </summary>
[Headers("Content-Type: application/json")]
interface IBrainCertApi
{
    /// <summary>
    /// Refit leaves null query values out, so a null search sends no search field, while the zero
    /// defaults of the integer fields are always sent.
    /// </summary>
    [Get("/classlist")]
    Task<BrainCertApiResponse<ListClassesData>> ListClassesAsync(
        [AliasAs("isPublished")] int isPublished = 0,
        [AliasAs("limitstart")] int limitstart = 0,
        [AliasAs("limit")] int limit = 0,
        [AliasAs("search")] string search = null,
        CancellationToken cancellationToken = default);

    [Get("/getclass")]
    Task<BrainCertApiResponse<ClassDetail>> GetClassAsync(
        [AliasAs("class_id")] int classId,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Optional lesson and course names are omitted from the query when left null.
    /// </summary>
    [Get("/getclasslaunch")]
    Task<BrainCertApiResponse<LaunchUrlData>> GetLaunchUrlAsync(
        [AliasAs("class_id")] int classId,
        [AliasAs("userId")] string userId,
        [AliasAs("userName")] string userName,
        [AliasAs("isTeacher")] bool isTeacher,
        [AliasAs("lessonName")] string lessonName = null,
        [AliasAs("courseName")] string courseName = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Though a POST, no parameter is marked as a body, so all fields go in the query string. Start
    /// and end times are plain strings whose format is up to the caller. The timezone and
    /// datacenter fields take the integer codes of BrainCertTimeZone and BrainCertDataCenter.
    /// </summary>
    [Post("/schedule")]
    Task<BrainCertApiResponse<ClassDetail>> ScheduleLiveClassAsync(
        [AliasAs("title")] string title,
        [AliasAs("start_time")] string startDateTime,
        [AliasAs("end_time")] string endDateTime,
        [AliasAs("timezone")] int timeZoneId,
        [AliasAs("datacenter")] int dataCenter = 0,
        CancellationToken cancellationToken = default);

    [Get("/getclassrecording")]
    Task<BrainCertApiResponse<ClassRecordingsData>> GetClassRecordingsAsync(
        [AliasAs("class_id")] int classId,
        [AliasAs("search")] string search = null,
        CancellationToken cancellationToken = default);
}
