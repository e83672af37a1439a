// Runs the library as a back-end host would, with its HTTP pointed at the stand-ins in stubs/.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Substantive.ConnectServices.VirtualClassroom;
using Substantive.ConnectServices.VirtualClassroom.Stubs;

const string ApiKey = "example-api-key";
var brainCert = new BrainCertStandIn(ApiKey);
var graph = new GraphStandIn();

HostApplicationBuilder builder = Host.CreateApplicationBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
builder.Services.AddVirtualClassroomService(options =>
{
    options.BrainCertIntegrationOptions = new BrainCertOptions { ApiKey = ApiKey };
    options.MsTeamsOptions = new MsTeamsOptions { TenantId = "example-tenant", ClientId = "example-client", ClientSecret = "example-secret" };
});
builder.Services.UseStandIns(brainCert, graph);

using IHost host = builder.Build();
// Starting the host runs option validation, so an empty key or credential fails here rather than
// at the first call.
await host.StartAsync();
using (IServiceScope scope = host.Services.CreateScope())
{
    var service = scope.ServiceProvider.GetRequiredService<IVirtualClassroomService>();
    // Tomorrow at 14:00 UTC, so the class lies ahead of now and runs one hour, to 15:00.
    DateTime start = DateTime.UtcNow.Date.AddDays(1).AddHours(14);

    // The same steps run once for each enum value, and the options of both providers are set
    // above.
    foreach (VirtualClassroomProvider provider in Enum.GetValues<VirtualClassroomProvider>())
    {
        Console.WriteLine($"== {provider}");
        ScheduledClassDomain scheduled = await service.ScheduleClassAsync(provider, new ScheduledClassRequest
        {
            Title = "Algebra", StartDateTime = start, EndDateTime = start.AddHours(1), TimeZone = "London", DataCenter = "London",
        });
        Console.WriteLine($"Scheduled: {scheduled}");
        foreach (ScheduledClassDomain listed in await service.ListClassesAsync(provider, new ScheduledClassFilterRequest()))
        {
            Console.WriteLine($"Listed: {listed}");
        }
        Console.WriteLine($"Class: {await service.GetClassAsync(provider, scheduled.ProviderId)}");
        ClassLaunchInfo launch = await service.GetLaunchUrlAsync(provider, new LaunchUrlRequest
        {
            ClassId = scheduled.ProviderId, UserId = "1", UserName = "Ada Lovelace", IsTeacher = true, LessonName = "Lesson 1", CourseName = "Math",
        });
        Console.WriteLine($"Teacher's launch URL: {launch.LaunchUrl}");

        // The provider adds a recording once the class has run.
        if (provider == VirtualClassroomProvider.BrainCert)
        {
            brainCert.AddRecording(int.Parse(scheduled.ProviderId), "https://recordings.stand-in/algebra.mp4", TimeSpan.FromMinutes(58));
        }
        else
        {
            // The meeting id goes into the file name because the tests show recordings matched to
            // a class by its id in the name.
            graph.AddFile(graph.UserDriveId, "Recordings", $"Algebra {scheduled.ProviderId}.mp4");
        }
        foreach (RecordingDomain recording in await service.GetClassRecordingsAsync(provider, scheduled.ProviderId))
        {
            Console.WriteLine($"Recording: {recording.RecordingUrl} ({recording.Duration})");
        }
    }
}
await host.StopAsync();
