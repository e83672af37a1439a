/*
 * Checks that a host started with only one classroom provider configured schedules classes through
 * that provider, with one test per provider.
 */
namespace Substantive.ConnectServices.VirtualClassroom.Tests;

public class SingleProviderTests : HostedServiceTests
{
    /// <summary>
    /// A fixed UTC start gives both tests the same input every run.
    /// </summary>
    private static readonly DateTime Start = new(2026, 12, 20, 14, 30, 0, DateTimeKind.Utc);

    [Fact]
    public async Task WithOnlyBrainCertConfiguredAClassIsScheduledThroughBrainCert()
    {
        IVirtualClassroomService service = await StartAsync(BrainCertOnly);

        ScheduledClassDomain scheduled = await service.ScheduleClassAsync(VirtualClassroomProvider.BrainCert, Class("Algebra", Start));

        // Assert.Single also fails if BrainCert recorded no class or more than one.
        Assert.Equal(scheduled.Title, Assert.Single(BrainCert.Classes).Title);
    }

    [Fact]
    public async Task WithOnlyTeamsConfiguredAMeetingIsScheduledThroughTeams()
    {
        IVirtualClassroomService service = await StartAsync(MsTeamsOnly);

        ScheduledClassDomain scheduled = await service.ScheduleClassAsync(VirtualClassroomProvider.MsTeams, Class("Algebra", Start));

        // Reading the class back by its ProviderId must return a value equal to what scheduling
        // returned.
        Assert.Equal(scheduled, await service.GetClassAsync(VirtualClassroomProvider.MsTeams, scheduled.ProviderId));
    }
}
