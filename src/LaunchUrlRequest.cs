/*
 * Holds the inputs for a classroom launch URL, all of which must be set on construction; Refit
 * sends the string fields under snake_case aliases.
 */
using System.Diagnostics;
using Refit;

namespace Substantive.ConnectServices.VirtualClassroom;

/// <example>{"ClassId":"1234","UserId":"1234","UserName":"John Doe",IsTeacher:false,LessonName:"Math",CourseName:"Algebra"}</example>
[DebuggerDisplay("LaunchUrlRequest ClassId: {ClassId}")]
public record LaunchUrlRequest
{
    [AliasAs("class_id")] public required string ClassId { get; set; }
    [AliasAs("user_id")] public required string UserId { get; set; }
    [AliasAs("user_name")] public required string UserName { get; set; }
    /// <summary>
    /// Unlike the other fields, this flag has no alias, and its value is written in the
    /// BooleanQuery ZeroOne format.
    /// </summary>
    [BooleanQuery(Format.ZeroOne)] public required bool IsTeacher { get; set; }
    [AliasAs("lesson_name")] public required string LessonName { get; set; }
    [AliasAs("course_name")] public required string CourseName { get; set; }
}
