using Microsoft.Extensions.Options;

namespace Substantive.ConnectServices.VirtualClassroom;

[OptionsValidator]
internal partial class BrainCertOptionsValidator : IValidateOptions<BrainCertOptions>
{
}
