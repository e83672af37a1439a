using Microsoft.Extensions.Options;
using Microsoft.Graph.Models.ODataErrors;

namespace Substantive.ConnectServices.VirtualClassroom.Tests;

public class MsTeamsTests : HostedServiceTests
{
    private const VirtualClassroomProvider MsTeams = VirtualClassroomProvider.MsTeams;
    /// <summary>
    /// This start is UTC, and the checks read UtcDateTime, so the machine's time zone does not
    /// matter.
    /// </summary>
    private static readonly DateTime Start = new(2026, 12, 20, 14, 30, 0, DateTimeKind.Utc);

    [Fact]
    public async Task ScheduleCreatesAMeetingThatGetReturns()
    {
        IVirtualClassroomService service = await StartAsync(BothProviders);

        ScheduledClassDomain scheduled = await service.ScheduleClassAsync(MsTeams, Class("Algebra", Start));
        ScheduledClassDomain found = await service.GetClassAsync(MsTeams, scheduled.ProviderId);

        Assert.Equal(("Algebra", Start, Start.AddHours(1)), (scheduled.Title, scheduled.StartDateTime.UtcDateTime, scheduled.EndDateTime.UtcDateTime));
        Assert.Equal(scheduled, found);
    }

    [Fact]
    public async Task ListFiltersTheMeetingsOfEveryPageBySubject()
    {
        IVirtualClassroomService service = await StartAsync(BothProviders);
        // One meeting per page puts History on the second page, so finding it shows that later
        // pages are read.
        Graph.PageSize = 1;
        await service.ScheduleClassAsync(MsTeams, Class("Algebra", Start));
        ScheduledClassDomain history = await service.ScheduleClassAsync(MsTeams, Class("History", Start));

        // "hist" finds "History", so the subject filter ignores case.
        List<ScheduledClassDomain> listed = await service.ListClassesAsync(MsTeams, new ScheduledClassFilterRequest { SearchTerm = "hist" });

        Assert.Equal(history, Assert.Single(listed));
    }

    [Fact]
    public async Task LaunchUrlIsTheMeetingsJoinUrl()
    {
        IVirtualClassroomService service = await StartAsync(BothProviders);
        ScheduledClassDomain scheduled = await service.ScheduleClassAsync(MsTeams, Class("Algebra", Start));

        ClassLaunchInfo launch = await service.GetLaunchUrlAsync(MsTeams, new LaunchUrlRequest
        {
            ClassId = scheduled.ProviderId, UserId = "42", UserName = "Ada Lovelace", IsTeacher = true,
            LessonName = "Lesson 1", CourseName = "Math",
        });

        Assert.Equal($"https://teams.stand-in/l/meetup-join/{scheduled.ProviderId}", launch.LaunchUrl);
        // The start, the end and the teacher flag come back alongside the URL.
        Assert.Equal((scheduled.ProviderId, Start, Start.AddHours(1), true),
            (launch.ProviderMeetingId, launch.StartDateTime, launch.EndDateTime, launch.IsTeacher));
    }

    [Fact]
    public async Task RecordingsComeFromEveryPageOfOneDriveMatchingTheClassAndTheSearch()
    {
        IVirtualClassroomService service = await StartAsync(BothProviders);
        // One file per page spreads the three files over three pages.
        Graph.PageSize = 1;
        Graph.AddFile(Graph.UserDriveId, "Recordings", "class-1 part1.mp4");
        Graph.AddFile(Graph.UserDriveId, "Recordings", "class-1 part2.mp4");
        Graph.AddFile(Graph.UserDriveId, "Recordings", "class-2 part2.mp4");

        List<RecordingDomain> recordings = await service.GetClassRecordingsAsync(MsTeams, "class-1", "part2");

        // Only the class-1 file also matches "part2". The space in its name is escaped as %20.
        Assert.EndsWith("/Recordings/class-1%20part2.mp4", Assert.Single(recordings).RecordingUrl.AbsoluteUri);
    }

    [Fact]
    public async Task RecordingsComeFromEveryPageOfTheSharePointSiteWhenOneDriveHoldsNoneForTheClass()
    {
        IVirtualClassroomService service = await StartAsync(BothProviders);
        Graph.PageSize = 1;
        // OneDrive holds only a class-2 file, so a search for class-1 moves on to the site's
        // drive.
        Graph.AddFile(Graph.UserDriveId, "Recordings", "class-2.mp4");
        string siteDriveId = Graph.AddSite("myTenant.sharepoint.com", "/sites/MyTeamSite");
        Graph.AddFile(siteDriveId, "General/Recordings", "class-2.mp4");
        Graph.AddFile(siteDriveId, "General/Recordings", "class-1.mp4");

        List<RecordingDomain> recordings = await service.GetClassRecordingsAsync(MsTeams, "class-1");

        // The folder path "General/Recordings" appears as a single escaped segment, %2F.
        Assert.EndsWith("/General%2FRecordings/class-1.mp4", Assert.Single(recordings).RecordingUrl.AbsoluteUri);
    }

    [Fact]
    public async Task WithoutARecordingsFolderInOneDriveTheSharePointSiteIsSearched()
    {
        // With no Recordings folder in OneDrive at all, the site is still searched.
        IVirtualClassroomService service = await StartAsync(BothProviders);
        string siteDriveId = Graph.AddSite("myTenant.sharepoint.com", "/sites/MyTeamSite");
        Graph.AddFile(siteDriveId, "General/Recordings", "class-1.mp4");

        Assert.Single(await service.GetClassRecordingsAsync(MsTeams, "class-1"));
    }

    [Fact]
    public async Task AMissingSharePointFolderGivesNoRecordings()
    {
        IVirtualClassroomService service = await StartAsync(BothProviders);
        Graph.AddFile(Graph.UserDriveId, "Recordings", "class-2.mp4");
        Graph.AddSite("myTenant.sharepoint.com", "/sites/MyTeamSite");

        // The site has no General/Recordings folder, and that gives an empty list, not an
        // exception.
        Assert.Empty(await service.GetClassRecordingsAsync(MsTeams, "class-1"));
    }

    [Fact]
    public async Task AnUnknownMeetingIdThrows()
    {
        IVirtualClassroomService service = await StartAsync(BothProviders);

        // Graph's 404 comes through as the ODataError itself, not as the message Exception that
        // BrainCert errors become.
        ODataError error = await Assert.ThrowsAsync<ODataError>(() => service.GetClassAsync(MsTeams, "unknown"));
        Assert.Equal(404, error.ResponseStatusCode);
    }

    [Fact]
    public async Task EmptyCredentialsStopTheHostAtStart()
    {
        AggregateException stopped = await Assert.ThrowsAsync<AggregateException>(() => StartAsync(options =>
        {
            BothProviders(options);
            // All three values are empty, and every failure must at least name TenantId.
            options.MsTeamsOptions = new MsTeamsOptions { TenantId = "", ClientId = "", ClientSecret = "" };
        }));

        Assert.All(stopped.InnerExceptions, failure =>
            Assert.Contains("'TenantId'", Assert.IsType<OptionsValidationException>(failure).Message));
    }
}
