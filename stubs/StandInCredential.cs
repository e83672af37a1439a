// Stand-in for Microsoft's sign-in service, which cannot be reached from here: a ClientSecretCredential
// that hands out a bearer token without asking a sign-in server.
using Azure.Core;
using Azure.Identity;

namespace Substantive.ConnectServices.VirtualClassroom.Stubs;

public class StandInCredential : ClientSecretCredential
{
    public override AccessToken GetToken(TokenRequestContext requestContext, CancellationToken cancellationToken) =>
        new("stand-in-token", DateTimeOffset.UtcNow.AddHours(1));

    public override ValueTask<AccessToken> GetTokenAsync(TokenRequestContext requestContext, CancellationToken cancellationToken) =>
        new(GetToken(requestContext, cancellationToken));
}
