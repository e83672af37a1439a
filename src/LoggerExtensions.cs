/*
 * Declares the logging calls for the virtual classroom code as extension methods on ILogger; the
 * logging source generator writes each body from its LoggerMessage attribute. Six generic methods,
 * one per level from trace to critical, pass a caller-built message through unchanged. The
 * remaining methods carry fixed templates for BrainCert and MS Teams failures. BeginOperationScope
 * lets callers tag the entries inside a unit of work with an operation name and id.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Extensions.Logging;

namespace Substantive.ConnectServices.VirtualClassroom;

[ExcludeFromCodeCoverage]
internal static partial class LoggerExtensions
{
    /// <summary>
    /// The caller's string fills the single {message} placeholder, so the text is logged as given;
    /// the generator treats the optional exception as the entry's exception, not as a template
    /// value.
    /// </summary>
    [LoggerMessage(EventId = 10000, EventName = "GenericTraceLog", Level = LogLevel.Trace, Message = "{message}")]
    public static partial void LogTrace(this ILogger logger, string message, Exception? exception = default);

    [LoggerMessage(EventId = 20000, EventName = "GenericDebugLog", Level = LogLevel.Debug, Message = "{message}")]
    public static partial void LogDebug(this ILogger logger, string message, Exception? exception = default);

    [LoggerMessage(EventId = 30000, EventName = "GenericInformationLog", Level = LogLevel.Information, Message = "{message}")]
    public static partial void LogInfo(this ILogger logger, string message, Exception? exception = default);
    
    [LoggerMessage(EventId = 40000, EventName = "GenericWarningLog", Level = LogLevel.Warning, Message = "{message}")]
    public static partial void LogWarning(this ILogger logger, string message, Exception? exception = default);

    /// <summary>
    /// Unlike the lower levels, the exception is required here and the message defaults to an empty
    /// string, so LogError(ex) logs the exception with blank text.
    /// </summary>
    [LoggerMessage(EventId = 50000, EventName = "GenericErrorLog", Level = LogLevel.Error, Message = "{message}")]
    public static partial void LogError(this ILogger logger, Exception exception, string message = "");
    
    /// <summary>
    /// SkipEnabledCheck makes the generated body skip asking whether Critical is enabled before
    /// writing, so the logger itself does any filtering.
    /// </summary>
    [LoggerMessage(EventId = 60000, EventName = "GenericCriticalLog", Level = LogLevel.Critical, SkipEnabledCheck = true, Message = "{message}")]
    public static partial void LogCritical(this ILogger logger, Exception exception, string message = "");
    
    /// <summary>
    /// DefineScope parses the template once into this cached delegate, so each BeginOperationScope
    /// call only supplies values.
    /// </summary>
    private static readonly Func<ILogger, string, Guid, IDisposable> OperationLogScope = LoggerMessage.DefineScope<string, Guid>("OperationName: {OperationName}, OperationId: {OperationId}");

    public static IDisposable BeginOperationScope(this ILogger logger, string operationName, Guid operationId)
    {
        // The scope stays open until the returned IDisposable is disposed, so callers hold it in a
        // using block; entries logged until then carry OperationName and OperationId wherever the
        // provider records scopes.
        return OperationLogScope(logger, operationName, operationId);
    }
    
    /// <summary>
    /// Ids 50001 to 50005 share the Error level with the generic 50000 entry, but each BrainCert
    /// call has its own id, so it can be filtered on its own.
    /// </summary>
    [LoggerMessage(EventId = 50001, EventName = "BrainCertScheduleLiveClassError", Level = LogLevel.Error, Message = "BrainCert schedule live class returned non-OK status. Error: {error}")]
    public static partial void LogBrainCertScheduleLiveClassError(this ILogger logger, string error, BrainCertApiResponse<ClassDetail> response, Exception? exception = default);

    [LoggerMessage(EventId = 50002, EventName = "BrainCertListClassesError", Level = LogLevel.Error, Message = "BrainCert list classes returned non-OK status. Error: {error}")]
    public static partial void LogBrainCertListClassesError(this ILogger logger, string error, BrainCertApiResponse<ListClassesData> response, Exception? exception = default);

    [LoggerMessage(EventId = 50003, EventName = "BrainCertGetClassError", Level = LogLevel.Error, Message = "BrainCert get class returned non-OK status. Error: {error}")]
    public static partial void LogBrainCertGetClassError(this ILogger logger, string error, BrainCertApiResponse<ClassDetail> response, Exception? exception = default);

    [LoggerMessage(EventId = 50004, EventName = "BrainCertGetLaunchUrlError", Level = LogLevel.Error, Message = "BrainCert get launch URL returned non-OK status. Error: {error}")]
    public static partial void LogBrainCertGetLaunchUrlError(this ILogger logger, string error, BrainCertApiResponse<LaunchUrlData> response, Exception? exception = default);

    [LoggerMessage(EventId = 50005, EventName = "BrainCertGetClassRecordingsError", Level = LogLevel.Error, Message = "BrainCert get class recordings returned non-OK status. Error: {error}")]
    public static partial void LogBrainCertGetClassRecordingsError(this ILogger logger, string error, BrainCertApiResponse<ClassRecordingsData> response, Exception? exception = default);

    /// <summary>
    /// The classId argument is rendered as the meeting id of the Teams meeting that could not be
    /// found.
    /// </summary>
    [LoggerMessage(EventId = 70002, EventName = "MsTeamsGetLaunchUrlError", Level = LogLevel.Error, Message = "Error retrieving MS Teams meeting for GetLaunchUrl. Meeting ID: {classId} was not found.")]
    public static partial void LogMsTeamsGetLaunchUrlError(this ILogger logger, string classId, Exception? exception = default);

    [LoggerMessage(EventId = 70003, EventName = "MsTeamsGetClassError", Level = LogLevel.Error, Message = "Error retrieving MS Teams meeting. Meeting ID: {classId} was not found.")]
    public static partial void LogMsTeamsGetClassError(this ILogger logger, string classId, Exception? exception = default);

    /// <summary>
    /// The template has no placeholders, so every entry has the same text and only the optional
    /// exception varies.
    /// </summary>
    [LoggerMessage(EventId = 70004, EventName = "MsTeamsGetRecordingsError", Level = LogLevel.Error, Message = "Retrieving recordings for MS Teams is not supported by this adapter.")]
    public static partial void LogMsTeamsGetRecordingsError(this ILogger logger, Exception? exception = default);

    /// <summary>
    /// FolderPath appears twice in the template, and both places render the one folderPath
    /// argument; event 70007 has the same text at Error level and also takes an exception.
    /// </summary>
    [LoggerMessage(EventId = 70005, EventName = "MsTeamsSharePointFolderNotFoundWarning", Level = LogLevel.Warning, Message = "No '{FolderPath}' folder found in SharePoint site '{SitePath}'. Path attempted: '{FolderPath}'.")]
    public static partial void LogMsTeamsSharePointFolderNotFoundWarning(this ILogger logger, string folderPath, string sitePath);

    [LoggerMessage(EventId = 70006, EventName = "MsTeamsSharePointFolderEmptyWarning", Level = LogLevel.Warning, Message = "The '{FolderPath}' folder is empty or could not be read.")]
    public static partial void LogMsTeamsSharePointFolderEmptyWarning(this ILogger logger, string folderPath);

    [LoggerMessage(EventId = 70007, EventName = "MsTeamsSharePointFolderNotFoundError", Level = LogLevel.Error, Message = "No '{FolderPath}' folder found in SharePoint site '{SitePath}'. Path attempted: '{FolderPath}'.")]
    public static partial void LogMsTeamsSharePointFolderNotFoundError(this ILogger logger, string folderPath, string sitePath, Exception? exception = default);
}
