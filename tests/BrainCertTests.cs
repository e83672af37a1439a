using Microsoft.Extensions.Options;
using Substantive.ConnectServices.VirtualClassroom.Stubs;

namespace Substantive.ConnectServices.VirtualClassroom.Tests;

public class BrainCertTests : HostedServiceTests
{
    private const VirtualClassroomProvider BrainCertProvider = VirtualClassroomProvider.BrainCert;
    /// <summary>
    /// This value has no DateTimeKind, unlike the Teams tests, and the checks below compare the
    /// wall-clock DateTime of the returned offsets.
    /// </summary>
    private static readonly DateTime Start = new(2026, 12, 20, 14, 30, 0);

    [Fact]
    public async Task ScheduleSendsTheLookedUpCodesAndBrainCertTimes()
    {
        IVirtualClassroomService service = await StartAsync(BothProviders);

        ScheduledClassDomain scheduled = await service.ScheduleClassAsync(BrainCertProvider,
            Class("Algebra", Start) with { TimeZone = "London", DataCenter = "Frankfurt" });

        BrainCertClass held = Assert.Single(BrainCert.Classes);
        // The library sends London and Frankfurt as the numeric codes 28 and 4.
        Assert.Equal((28, 4), (held.TimeZone, held.DataCenter));
        // 14:30 goes out in the 12-hour form with AM or PM, as 02:30 PM. The end comes one hour
        // later from Class(), as 03:30 PM.
        Assert.Equal(("2026-12-20 02:30 PM", "2026-12-20 03:30 PM"), (held.StartTime, held.EndTime));
        Assert.Equal((held.ClassId.ToString(), "Algebra"), (scheduled.ProviderId, scheduled.Title));
        Assert.Equal((Start, Start.AddHours(1)), (scheduled.StartDateTime.DateTime, scheduled.EndDateTime.DateTime));
    }

    [Fact]
    public async Task ListSearchesAndPagesOnTheServer()
    {
        IVirtualClassroomService service = await StartAsync(BothProviders);
        foreach (string title in new[] { "Math 1", "History", "Math 2", "Math 3" })
        {
            await service.ScheduleClassAsync(BrainCertProvider, Class(title, Start));
        }

        // Three of the four titles contain "math", ignoring case. History is dropped before
        // paging, so skipping one match and taking one leaves "Math 2".
        List<ScheduledClassDomain> page = await service.ListClassesAsync(BrainCertProvider,
            new ScheduledClassFilterRequest { SearchTerm = "math", StartLimit = 1, Limit = 1 });
        List<ScheduledClassDomain> published = await service.ListClassesAsync(BrainCertProvider,
            new ScheduledClassFilterRequest { IsPublished = true });

        Assert.Equal("Math 2", Assert.Single(page).Title);
        Assert.Equal(Start, page[0].StartDateTime.DateTime);
        Assert.Empty(published);
    }

    [Fact]
    public async Task GetReturnsTheScheduledClass()
    {
        IVirtualClassroomService service = await StartAsync(BothProviders);
        ScheduledClassDomain scheduled = await service.ScheduleClassAsync(BrainCertProvider, Class("Algebra", Start));

        ScheduledClassDomain found = await service.GetClassAsync(BrainCertProvider, scheduled.ProviderId);

        // Record equality means Get gives back exactly the values Schedule returned.
        Assert.Equal(scheduled, found);
    }

    [Fact]
    public async Task LaunchUrlOpensTheClassAsTeacherOrStudent()
    {
        IVirtualClassroomService service = await StartAsync(BothProviders);
        ScheduledClassDomain scheduled = await service.ScheduleClassAsync(BrainCertProvider, Class("Algebra", Start));
        LaunchUrlRequest Launch(bool isTeacher) => new()
        {
            ClassId = scheduled.ProviderId, UserId = "42", UserName = "Ada Lovelace", IsTeacher = isTeacher,
            LessonName = "Lesson 1", CourseName = "Math",
        };

        ClassLaunchInfo teacher = await service.GetLaunchUrlAsync(BrainCertProvider, Launch(true));
        ClassLaunchInfo student = await service.GetLaunchUrlAsync(BrainCertProvider, Launch(false));

        Assert.True(teacher.IsTeacher);
        // The URL takes the host of the request, the library's BrainCert address. The teacher is
        // role 1, and the space in the name becomes %20.
        Assert.Equal($"https://api.braincert.com/live/launch?class_id={scheduled.ProviderId}&isTeacher=1&userId=42&userName=Ada%20Lovelace", teacher.LaunchUrl);
        Assert.False(student.IsTeacher);
        Assert.Contains("isTeacher=0", student.LaunchUrl);
    }

    [Fact]
    public async Task RecordingsAreThoseOfTheClassThatMatchTheSearch()
    {
        IVirtualClassroomService service = await StartAsync(BothProviders);
        ScheduledClassDomain algebra = await service.ScheduleClassAsync(BrainCertProvider, Class("Algebra", Start));
        ScheduledClassDomain history = await service.ScheduleClassAsync(BrainCertProvider, Class("History", Start));
        BrainCert.AddRecording(int.Parse(algebra.ProviderId), "https://cdn.example/algebra-part1.mp4", TimeSpan.FromMinutes(50));
        BrainCert.AddRecording(int.Parse(algebra.ProviderId), "https://cdn.example/algebra-part2.mp4", TimeSpan.FromMinutes(45));
        BrainCert.AddRecording(int.Parse(history.ProviderId), "https://cdn.example/history-part2.mp4", TimeSpan.FromMinutes(40));

        // "part2" also matches the History recording, but that belongs to another class and is
        // left out.
        List<RecordingDomain> recordings = await service.GetClassRecordingsAsync(BrainCertProvider, algebra.ProviderId, "part2");

        RecordingDomain recording = Assert.Single(recordings);
        Assert.Equal(new Uri("https://cdn.example/algebra-part2.mp4"), recording.RecordingUrl);
        Assert.Equal(TimeSpan.FromMinutes(45), recording.Duration);
        // Recording ids count from 1 across all classes, and this recording was the second one
        // added.
        Assert.Equal("2", recording.ProviderRecordingId);
    }

    [Fact]
    public async Task ScheduleRefusesABlankTitleOrAnEndNotAfterTheStartBeforeCallingTheProvider()
    {
        IVirtualClassroomService service = await StartAsync(BothProviders);

        await Assert.ThrowsAsync<ArgumentException>(() => service.ScheduleClassAsync(BrainCertProvider, Class(" ", Start)));
        await Assert.ThrowsAsync<ArgumentException>(() => service.ScheduleClassAsync(BrainCertProvider,
            Class("Algebra", Start) with { EndDateTime = Start }));
        Assert.Empty(BrainCert.Classes);
    }

    [Fact]
    public async Task AReplyThatIsNotOkThrows()
    {
        IVirtualClassroomService service = await StartAsync(BothProviders);
        // xUnit's ThrowsAsync checks the exact type, so the library throws a plain Exception with
        // the message "BrainCert <call> failed: <error>".
        Exception unknownClass = await Assert.ThrowsAsync<Exception>(() => service.GetClassAsync(BrainCertProvider, "999"));
        Assert.Equal("BrainCert GetClass failed: Class not found.", unknownClass.Message);

        IVirtualClassroomService wrongKey = await StartAsync(options =>
        {
            BothProviders(options);
            options.BrainCertIntegrationOptions!.ApiKey = "wrong";
        });
        Exception refused = await Assert.ThrowsAsync<Exception>(() => wrongKey.ListClassesAsync(BrainCertProvider, new ScheduledClassFilterRequest()));
        Assert.Equal("BrainCert ListClasses failed: Invalid API key.", refused.Message);
    }

    [Fact]
    public async Task AnEmptyApiKeyStopsTheHostAtStart()
    {
        // Validation runs in StartAsync, and each failure comes wrapped in an AggregateException.
        AggregateException stopped = await Assert.ThrowsAsync<AggregateException>(() => StartAsync(options =>
        {
            BothProviders(options);
            options.BrainCertIntegrationOptions!.ApiKey = "";
        }));

        Assert.All(stopped.InnerExceptions, failure => Assert.Contains("'ApiKey'", Assert.IsType<OptionsValidationException>(failure).Message));
    }

    [Fact]
    public async Task AProviderOutsideTheEnumIsNotSupported()
    {
        IVirtualClassroomService service = await StartAsync(BothProviders);

        // The cast lets a value outside the enum through, and the service answers it with
        // NotSupportedException.
        await Assert.ThrowsAsync<NotSupportedException>(() => service.GetClassAsync((VirtualClassroomProvider)7, "1"));
    }
}
