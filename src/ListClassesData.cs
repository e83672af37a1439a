/*
 * Payload of the list-classes response, holding the returned classes as ClassDetail records.
 */
using System.Text.Json.Serialization;

namespace Substantive.ConnectServices.VirtualClassroom;

internal record ListClassesData
{
    [JsonPropertyName("classes")]
    public List<ClassDetail> Classes { get; set; }
}
