using Microsoft.Extensions.Options;

namespace Substantive.ConnectServices.VirtualClassroom;

[OptionsValidator]
internal partial class MsTeamsOptionsValidator : IValidateOptions<MsTeamsOptions>
{
}
