using System.ComponentModel.DataAnnotations;
using Microsoft.Extensions.Options;

namespace Substantive.ConnectServices.VirtualClassroom;

/// <summary>
/// Configuration options for using classroom integrations.
/// </summary>
public class VirtualClassroomOptions : IValidatableObject
{
    /// <summary>
    /// Gets or sets configuration values for BrainCert integration.
    /// </summary>
    [ValidateObjectMembers]
    public BrainCertOptions? BrainCertIntegrationOptions { get; set; }

    /// <summary>
    /// Gets or sets configuration values for Microsoft Teams integration.
    /// </summary>
    [ValidateObjectMembers]
    public MsTeamsOptions? MsTeamsOptions { get; set; }

    /// <summary>
    /// Runs the nested validations only for providers that were configured, so an absent provider
    /// never fails validation.
    /// </summary>
    public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
    {
        if (BrainCertIntegrationOptions is not null)
        {
            foreach (var validationResult in BrainCertIntegrationOptions.Validate(validationContext))
            {
                yield return validationResult;
            }
        }

        if (MsTeamsOptions is not null)
        {
            foreach (var result in MsTeamsOptions.Validate(validationContext))
            {
                yield return result;
            }
        }
    }
}

[OptionsValidator]
internal partial class VirtualClassroomOptionsValidator : IValidateOptions<VirtualClassroomOptions>
{
    // Validator is fully generated based on validation attributes.
}
