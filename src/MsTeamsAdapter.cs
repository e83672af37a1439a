/*
 * Runs virtual-classroom operations for the signed-in user through Microsoft Graph: it creates
 * online meetings, fetches one or all of them, builds join information, and finds recording files.
 * The meeting methods call Me.OnlineMeetings and map each result to a domain object, either inline
 * or through MapToScheduledClassDomain, with start and end converted to UTC. Recording lookup
 * searches the user's OneDrive Recordings folder first and turns to a fixed SharePoint site folder
 * only when that search finds nothing. Paged Graph listings are flattened by ReadAllPagesAsync
 * before they are filtered by name. A missing meeting is logged and thrown as an exception, while
 * a missing drive, folder or file yields an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using Microsoft.Graph.Models.ODataErrors;
using Microsoft.Kiota.Abstractions.Serialization;

namespace Substantive.ConnectServices.VirtualClassroom;

/// <summary>
/// The Graph client and logger given to the primary constructor are kept in readonly fields that
/// every method shares.
/// </summary>
internal class MsTeamsAdapter(GraphServiceClient graphClient, ILogger<MsTeamsAdapter> logger) : IVirtualClassroomAdapter
{
    private readonly GraphServiceClient graphClient = graphClient;
    private readonly ILogger<MsTeamsAdapter> logger = logger;

    /// <summary>
    /// Only the title and the start and end times are sent. Graph returns the created meeting,
    /// which is mapped to the domain form, and a null reply is logged and then thrown as a plain
    /// Exception.
    /// </summary>
    public async Task<ScheduledClassDomain> ScheduleLiveClassAsync(ScheduledClassRequest scheduledClassRequest, CancellationToken cancellationToken = default)
    {
        OnlineMeeting onlineMeetingRequest = new()
        {
            Subject = scheduledClassRequest.Title,
            StartDateTime = scheduledClassRequest.StartDateTime,
            EndDateTime = scheduledClassRequest.EndDateTime
        };
        OnlineMeeting? onlineMeeting = await this.graphClient.Me.OnlineMeetings.PostAsync(onlineMeetingRequest, cancellationToken: cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        if (onlineMeeting == null)
        {
            Exception exception = new("MS Teams service returned a null or empty meeting ID.");
            this.logger.LogError(exception, "Error scheduling MS Teams live class.");
            throw exception;
        }
        return MapToScheduledClassDomain(onlineMeeting);
    }

    /// <summary>
    /// IsTeacher is copied from the request rather than read from Graph. The times go through
    /// UtcDateTime, so 10:00 at +02:00 becomes 08:00 with a UTC kind.
    /// </summary>
    public async Task<ClassLaunchInfo> GetLaunchUrlAsync(LaunchUrlRequest launchUrlRequest, CancellationToken cancellationToken = default)
    {
        OnlineMeeting? meeting = await this.graphClient.Me.OnlineMeetings[launchUrlRequest.ClassId].GetAsync(null, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        if (meeting == null)
        {
            Exception exception = new($"Teams meeting with ID='{launchUrlRequest.ClassId}' not found.");
            this.logger.LogMsTeamsGetLaunchUrlError(launchUrlRequest.ClassId, exception);
            throw exception;
        }

        return new ClassLaunchInfo
        {
            LaunchUrl = meeting.JoinWebUrl!,
            IsTeacher = launchUrlRequest.IsTeacher,
            StartDateTime = meeting.StartDateTime!.Value.UtcDateTime,
            EndDateTime = meeting.EndDateTime!.Value.UtcDateTime,
            ProviderMeetingId = meeting.Id
        };
    }

    /// <summary>
    /// A single request fetches the first page. If the response or its Value is null, the method
    /// returns an empty list; otherwise it reads every page and keeps the meetings whose Subject
    /// contains SearchTerm, ignoring case.
    /// </summary>
    public async Task<List<ScheduledClassDomain>> ListClassesAsync(
        ScheduledClassFilterRequest filter,
        CancellationToken cancellationToken = default)
    {
        List<ScheduledClassDomain> scheduledClasses = new();

        // Get all online meetings for the user.
        OnlineMeetingCollectionResponse? onlineMeetingsResponse = await this.graphClient.Me.OnlineMeetings
            .GetAsync(null, cancellationToken)
            .ConfigureAwait(continueOnCapturedContext: false);
        if (onlineMeetingsResponse?.Value == null)
        {
            this.logger.LogInfo("No MS Teams meetings found or the response was null.");
            return scheduledClasses;
        }

        // Paging starts from the response already in hand, so the first page's items are included
        // without a second request.
        List<OnlineMeeting> onlineMeetings = await this.ReadAllPagesAsync<OnlineMeeting, OnlineMeetingCollectionResponse>(
            onlineMeetingsResponse, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

        // Map each meeting to the domain model.
        foreach (OnlineMeeting onlineMeeting in onlineMeetings)
        {
            // Filter by search term if provided.
            if (!string.IsNullOrEmpty(filter.SearchTerm) && onlineMeeting.Subject?.Contains(filter.SearchTerm, StringComparison.OrdinalIgnoreCase) != true)
            {
                // This branch is reached when a term is set and the subject lacks it. A null
                // Subject also lands here, because null != true holds. For example, the term "alg"
                // keeps "Algebra I" and skips "Geometry".
                this.logger.LogDebug($"Skipping meeting '{onlineMeeting.Id}' because it does not match the search term.");
                continue;
            }

            // The mapping is done inline here and matches MapToScheduledClassDomain, converting
            // both times to UTC.
            scheduledClasses.Add(new ScheduledClassDomain
            {
                ProviderId = onlineMeeting.Id,
                Title = onlineMeeting.Subject,
                StartDateTime = onlineMeeting.StartDateTime.Value.UtcDateTime,
                EndDateTime = onlineMeeting.EndDateTime.Value.UtcDateTime
            });
        }
        return scheduledClasses;
    }

    /// <summary>
    /// The lookup is the same as in GetLaunchUrlAsync, but the result is returned in
    /// scheduled-class form.
    /// </summary>
    public async Task<ScheduledClassDomain> GetClassAsync(string classId, CancellationToken cancellationToken = default)
    {
        OnlineMeeting? meeting = await this.graphClient.Me.OnlineMeetings[classId].GetAsync(null, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        if (meeting == null)
        {
            Exception exception = new($"Teams meeting with ID='{classId}' not found.");
            this.logger.LogMsTeamsGetClassError(classId, exception);
            throw exception;
        }

        return MapToScheduledClassDomain(meeting);
    }

    public async Task<List<RecordingDomain>> GetClassRecordingsAsync(string classId, string? search = default, CancellationToken cancellationToken = default)
    {
        var userOneDriveFiles = await GetClassRecordingsFromUserOneDriveAsync(classId, search, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        // SharePoint is queried only when OneDrive yields zero matches, so the two sources are
        // never combined.
        if(userOneDriveFiles.Count > 0)
        {
            return userOneDriveFiles;
        }
        
        var sharePointFiles = await GetClassRecordingsFromSharePointAsync(classId, search, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        return sharePointFiles;
    }

    /// <summary>
    /// The site is resolved from its host name and path, then its default drive, then the
    /// recordings folder inside it. The folder's children are then listed and filtered by name.
    /// </summary>
    public async Task<List<RecordingDomain>> GetClassRecordingsFromSharePointAsync(
        string classId,
        string? search = null,
        CancellationToken cancellationToken = default)
    {
        string? sharepointHostname = "myTenant.sharepoint.com";
        string? sharepointSitePath = "/sites/MyTeamSite";
        string sharepointFolderPath = "General/Recordings";

        // If either site value is blank, no Graph call is made and an empty list is returned.
        if (string.IsNullOrWhiteSpace(sharepointHostname) ||
            string.IsNullOrWhiteSpace(sharepointSitePath))
        {
            return [];
        }

        // Graph addresses a site as "host:/sites/Name:", where the trailing colon ends the path
        // segment.
        string siteKey = sharepointHostname + ":" + sharepointSitePath + ":";
        Site site = await this.graphClient.Sites[siteKey]
            .GetAsync(null, cancellationToken)
            .ConfigureAwait(continueOnCapturedContext: false);
        // The site's Id is used without a null check to reach the site's default document library.
        Drive siteDrive = await this.graphClient.Sites[site.Id!].Drive
            .GetAsync(null, cancellationToken)
            .ConfigureAwait(continueOnCapturedContext: false);

        // A blank folder path falls back to "Recordings".
        string folderPath = string.IsNullOrWhiteSpace(
            sharepointFolderPath)
            ? "Recordings"
            : sharepointFolderPath;

        DriveItem? recordingsFolder;
        // A 404 for the folder is logged and yields an empty list. Any other ODataError propagates
        // to the caller.
        try
        {
            recordingsFolder = await this.graphClient.Drives[siteDrive.Id!].Root
                .ItemWithPath(folderPath)
                .GetAsync(null, cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
        }
        catch (ODataError exceptionItem) when (exceptionItem.ResponseStatusCode == 404)
        {
            this.logger.LogMsTeamsSharePointFolderNotFoundError(
                folderPath,
                sharepointSitePath,
                exceptionItem);
            return [];
        }

        // A null folder and an empty folder both log the same warning and return an empty list.
        if (recordingsFolder == null)
        {
            this.logger.LogMsTeamsSharePointFolderEmptyWarning(folderPath);
            return [];
        }

        DriveItemCollectionResponse? driveItemChildren = await this.graphClient.Drives[siteDrive.Id!].Items[recordingsFolder.Id!].Children
            .GetAsync(null, cancellationToken)
            .ConfigureAwait(continueOnCapturedContext: false);
        // The first page is checked here; a non-empty first page goes on to full paging.
        if (driveItemChildren?.Value == null || driveItemChildren.Value.Count == 0)
        {
            this.logger.LogMsTeamsSharePointFolderEmptyWarning(folderPath);
            return [];
        }

        List<DriveItem> children = await this.ReadAllPagesAsync<DriveItem, DriveItemCollectionResponse>(
            driveItemChildren, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

        List<RecordingDomain> recordings = [];
        foreach (DriveItem item in children)
        {
            // A name must be non-blank and contain classId, and it must also contain search when
            // one is given, all ignoring case. For example, with classId "abc" and search "week2",
            // "ABC-week2.mp4" is kept and "abc-week3.mp4" is dropped.
            if (!string.IsNullOrWhiteSpace(item.Name) &&
                item.Name.Contains(classId, StringComparison.OrdinalIgnoreCase) &&
                (string.IsNullOrWhiteSpace(search) ||
                 item.Name.Contains(search, StringComparison.OrdinalIgnoreCase)))
            {
                // Duration is always TimeSpan.Zero because no length is read from the item.
                recordings.Add(new RecordingDomain
                {
                    ProviderRecordingId = item.Id!,
                    RecordingUrl = new Uri(item.WebUrl!),
                    Duration = TimeSpan.Zero
                });
            }
        }

        return recordings;
    }

    /// <summary>
    /// The flow matches the SharePoint path but uses the signed-in user's own drive and a fixed
    /// "Recordings" folder at its root.
    /// </summary>
    public async Task<List<RecordingDomain>> GetClassRecordingsFromUserOneDriveAsync(
        string classId,
        string? search = null,
        CancellationToken cancellationToken = default)
    {
        // Get the user's OneDrive.
        Drive? userDrive = await this.graphClient.Me.Drive
            .GetAsync(null, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        // A null drive or a drive without an Id both end the search with an empty list.
        if (userDrive?.Id == null)
        {
            this.logger.LogWarning("User drive not found or user not authenticated.");
            return [];
        }

        // Get the Recordings folder; Graph answers 404 when the user has none.
        DriveItem? recordingsFolder;
        try
        {
            recordingsFolder = await this.graphClient.Drives[userDrive.Id].Root
                .ItemWithPath("Recordings")
                .GetAsync(null, cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
        }
        catch (ODataError exceptionItem) when (exceptionItem.ResponseStatusCode == 404)
        {
            // Unlike the SharePoint path, the 404 is not logged as an error here. The null falls
            // through to the shared missing-folder check below.
            recordingsFolder = null;
        }

        if (recordingsFolder == null)
        {
            this.logger.LogWarning("No 'Recordings' folder found.");
            return [];
        }

        // Get the recording files within the Recordings folder.
        DriveItemCollectionResponse? recordingFiles = await this.graphClient.Drives[userDrive.Id].Items[recordingsFolder.Id!].Children
            .GetAsync(null, cancellationToken)
            .ConfigureAwait(continueOnCapturedContext: false);
        // An empty or null first page returns early; otherwise every page is read.
        if (recordingFiles?.Value == null || recordingFiles.Value.Count == 0)
        {
            this.logger.LogWarning("No recordings found in the folder.");
            return [];
        }

        List<DriveItem> files = await this.ReadAllPagesAsync<DriveItem, DriveItemCollectionResponse>(
            recordingFiles, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

        List<RecordingDomain> results = [];
        foreach (DriveItem item in files)
        {
            // As on the SharePoint path, the name must contain the class ID and the optional search
            // term, ignoring case.
            if (!string.IsNullOrWhiteSpace(item.Name) &&
                item.Name.Contains(classId, StringComparison.OrdinalIgnoreCase) &&
                (string.IsNullOrWhiteSpace(search) ||
                 item.Name.Contains(search, StringComparison.OrdinalIgnoreCase)))
            {
                // As on the SharePoint path, the URL comes from WebUrl and the Duration is left at
                // zero.
                results.Add(new RecordingDomain
                {
                    ProviderRecordingId = item.Id!,
                    RecordingUrl = new(item.WebUrl!),
                    Duration = TimeSpan.Zero
                });
            }
        }

        return results;
    }

    /// <summary>
    /// Graph pages its listings: collects the items of the first page and of every page that the
    /// next-page links lead to.
    /// </summary>
    private async Task<List<TItem>> ReadAllPagesAsync<TItem, TPage>(TPage firstPage, CancellationToken cancellationToken)
        where TPage : IParsable, IAdditionalDataHolder, new()
    {
        // The callback always returns true, so the iterator follows next-page links until the last
        // page.
        List<TItem> items = [];
        await PageIterator<TItem, TPage>
            .CreatePageIterator(this.graphClient, firstPage, item => { items.Add(item); return true; })
            .IterateAsync(cancellationToken)
            .ConfigureAwait(continueOnCapturedContext: false);
        return items;
    }

    /// <summary>
    /// ScheduleLiveClassAsync and GetClassAsync both use this mapping. Calling .Value on a missing
    /// start or end time throws InvalidOperationException.
    /// </summary>
    private static ScheduledClassDomain MapToScheduledClassDomain(OnlineMeeting meeting) =>
        new()
        {
            ProviderId = meeting.Id,
            Title = meeting.Subject,
            StartDateTime = meeting.StartDateTime!.Value.UtcDateTime,
            EndDateTime = meeting.EndDateTime!.Value.UtcDateTime
        };
}
