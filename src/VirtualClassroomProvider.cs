/*
 * Identifies which classroom provider factory and service calls should target.
 */
namespace Substantive.ConnectServices.VirtualClassroom;

public enum VirtualClassroomProvider
{
    BrainCert = 0,
    MsTeams = 1
}
