using System.Diagnostics;
using System.Text.Json.Serialization;

namespace Substantive.ConnectServices.VirtualClassroom;

/// <summary>
/// Represents the standard response wrapper from BrainCert.
/// </summary>
/// <typeparam name="T">The type of the data returned in the response.</typeparam>
[DebuggerDisplay("BrainCertApiResponse Status: {Status}")]
internal record BrainCertApiResponse<T>
{
    /// <summary>
    /// A status of 'OK' denotes success, any other value is a potential error.
    /// </summary>
    [JsonPropertyName("status")]
    public string? Status { get; set; }

    /// <summary>
    /// Any error message returned from BrainCert.
    /// </summary>
    [JsonPropertyName("error")]
    public string? Error { get; set; }

    /// <summary>
    /// The first of two tiers of data, always nested in a `data` object.
    /// Contains the second tier of data returned by BrainCert, which varies by endpoint.
    /// </summary>
    [JsonPropertyName("data")]
    public T? Data { get; set; }
}

/// <summary>
/// Class details as BrainCert returns them; times are strings parsed later by the adapter.
/// </summary>
internal record ClassDetail
{
    [JsonPropertyName("class_id")]
    public int ClassId { get; set; }

    [JsonPropertyName("title")]
    public string Title { get; set; }

    [JsonPropertyName("start_time")]
    public string StartTime { get; set; }

    [JsonPropertyName("end_time")]
    public string EndTime { get; set; }

    [JsonPropertyName("timezone")]
    public string Timezone { get; set; }
}


/// <summary>
/// A single recording entry; the URL and duration strings are converted by the adapter, where a bad
/// URL throws and a bad duration becomes zero.
/// </summary>
internal record ClassRecording
{
    [JsonPropertyName("recording_id")]
    public int RecordingId { get; set; }

    [JsonPropertyName("recording_url")]
    public string RecordingUrl { get; set; }

    [JsonPropertyName("duration")]
    public string Duration { get; set; }
}

/// <summary>
/// Second tier of the recordings reply, nested under the `data` object.
/// </summary>
internal record ClassRecordingsData
{
    [JsonPropertyName("recordings")]
    public List<ClassRecording> Recordings { get; set; }
}

/// <summary>
/// Second tier of the launch URL reply; the JSON key is "launchurl" with no separator.
/// </summary>
internal record LaunchUrlData
{
    [JsonPropertyName("launchurl")]
    public string LaunchUrl { get; set; }
}
