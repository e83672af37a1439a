/*
 * Holds the BrainCert API key, which must be non-empty; Validate adds no further checks.
 */
using System.ComponentModel.DataAnnotations;

namespace Substantive.ConnectServices.VirtualClassroom;

public class BrainCertOptions : IValidatableObject
{
    [Required(AllowEmptyStrings = false)]
    public string ApiKey { get; set; }

    public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
    {
        return [];
    }
}
