/*
 * Names the numeric data-center codes; zero, IntelligentRouting, matches the schedule call's
 * default datacenter value.
 */
namespace Substantive.ConnectServices.VirtualClassroom;

[Flags]
enum BrainCertDataCenter
{
    IntelligentRouting = 0,
    USEastDallas = 1,
    USEastNewYork = 3,
    USEastMiami = 8,
    USWestLosAngeles = 2,
    EuropeFrankfurt = 4,
    EuropeLondon = 5,
    AsiaBangalore = 6,
    AsiaSingapore = 7,
    AsiaHongKong = 14,
    MiddleEastBahrain = 11
}
