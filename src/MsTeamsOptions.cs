/*
 * Holds the tenant ID, client ID and client secret used to reach Microsoft Teams, and each is
 * required to be non-empty.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;

namespace Substantive.ConnectServices.VirtualClassroom;

/// <summary>
/// The debugger view shows the tenant and client IDs but leaves out the secret.
/// </summary>
[DebuggerDisplay(
"TenantId={TenantId}, " +
"ClientId={ClientId}")]
public class MsTeamsOptions : IValidatableObject
{
    [Required(AllowEmptyStrings = false)]
    public string TenantId { get; set; } = null!;

    [Required(AllowEmptyStrings = false)]
    public string ClientId { get; set; } = null!;

    [Required(AllowEmptyStrings = false)]
    public string ClientSecret { get; set; } = null!;

    public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
    {
        return [];
    }
}
