/*
 * Maps the provider-neutral virtual classroom calls onto the BrainCert API. Each public method
 * turns its request into BrainCert's forms (numeric class ids, time zone and data centre enum
 * values, 12-hour date strings), awaits the API client, and maps the returned data into domain
 * records. When the response status is not "OK", the method logs the error with the full response
 * and throws. The shared static helpers do the parsing and enum lookups, and return 0, null,
 * DateTime.MinValue or TimeSpan.Zero on bad input instead of throwing.
 */
using Microsoft.Extensions.Logging;
using System.Globalization;

namespace Substantive.ConnectServices.VirtualClassroom;

internal class BrainCertAdapter : IVirtualClassroomAdapter
{
    private readonly IBrainCertApi brainCertApi;
    private readonly ILogger<BrainCertAdapter> logger;
    /// <summary>
    /// Used to write request times and tried first when reading BrainCert times. It is a 12-hour
    /// clock with an AM/PM marker, so 14:30 is written as "02:30 PM". The invariant culture keeps
    /// the marker in English whatever the server culture.
    /// </summary>
    private const string BrainCertDateFormat = "yyyy-MM-dd hh:mm tt";

    public BrainCertAdapter(
        IBrainCertApi brainCertApi,
        ILogger<BrainCertAdapter> logger)
    {
        this.brainCertApi = brainCertApi;
        this.logger = logger;
    }

    public async Task<ScheduledClassDomain> ScheduleLiveClassAsync(
        ScheduledClassRequest scheduledClassRequest,
        CancellationToken cancellationToken = default)
    {
        // A blank or unmatched name gives null here, and GetValueOrDefault below sends it to
        // BrainCert as 0.
        int? timeZoneId = GetTimeZoneValueByCity(scheduledClassRequest.TimeZone);
        int? dataCenterId = GetDataCenterValueByName(scheduledClassRequest.DataCenter);

        var response = await this.brainCertApi.ScheduleLiveClassAsync(
            scheduledClassRequest.Title,
            scheduledClassRequest.StartDateTime.ToString(BrainCertDateFormat, CultureInfo.InvariantCulture),
            scheduledClassRequest.EndDateTime.ToString(BrainCertDateFormat, CultureInfo.InvariantCulture),
            timeZoneId.GetValueOrDefault(),
            dataCenterId.GetValueOrDefault(),
            cancellationToken).ConfigureAwait(false);

        // Any status other than "OK", including a missing one, counts as failure.
        if (response.Status != "OK")
        {
            this.logger.LogBrainCertScheduleLiveClassError(response.Error, response);
            throw new Exception($"BrainCert ScheduleLiveClass failed: {response.Error}");
        }

        var scheduledClass = new ScheduledClassDomain
        {
            ProviderId = response.Data!.ClassId.ToString(),
            StartDateTime = ConvertToDateTime(response.Data.StartTime),
            EndDateTime = ConvertToDateTime(response.Data.EndTime),
            Title = response.Data.Title
        };

        this.logger.LogInfo($"Successfully scheduled live class. BrainCert ClassId: {scheduledClass.ProviderId}");
        return scheduledClass;
    }

    public async Task<List<ScheduledClassDomain>> ListClassesAsync(
        ScheduledClassFilterRequest filter,
        CancellationToken cancellationToken = default)
    {
        // filter.IsPublished is an abstraction of the filtering options offered by BrainCert.
        // For BrainCert adapter, 0 = unpublished, 1 = published.
        var response = await brainCertApi.ListClassesAsync(
            filter.IsPublished ? 1 : 0,
            filter.StartLimit,
            filter.Limit,
            filter.SearchTerm,
            cancellationToken).ConfigureAwait(false);

        if (response.Status != "OK")
        {
            this.logger.LogBrainCertListClassesError(response.Error, response);
            throw new Exception($"BrainCert ListClasses failed: {response.Error}");
        }

        // ConvertAll keeps BrainCert's order. A class whose time cannot be parsed gets
        // DateTime.MinValue instead of failing the whole list.
        var domainClasses = response.Data!.Classes.ConvertAll(c => new ScheduledClassDomain
        {
            ProviderId = c.ClassId.ToString(),
            Title = c.Title,
            StartDateTime = ConvertToDateTime(c.StartTime),
            EndDateTime = ConvertToDateTime(c.EndTime)
        });
        return domainClasses;
    }

    public async Task<ScheduledClassDomain> GetClassAsync(
        string classId,
        CancellationToken cancellationToken = default)
    {
        // A non-numeric id becomes 0, and the request is still sent with that value.
        int brainCertClassId = GetBrainCertClassId(classId);

        var response = await brainCertApi.GetClassAsync(
            brainCertClassId,
            cancellationToken).ConfigureAwait(false);

        if (response.Status != "OK")
        {
            this.logger.LogBrainCertGetClassError(response.Error, response);
            throw new Exception($"BrainCert GetClass failed: {response.Error}");
        }

        ClassDetail c = response.Data!;
        var scheduledClass = new ScheduledClassDomain
        {
            ProviderId = c.ClassId.ToString(),
            Title = c.Title,
            StartDateTime = ConvertToDateTime(c.StartTime),
            EndDateTime = ConvertToDateTime(c.EndTime)
        };
        return scheduledClass;
    }

    public async Task<ClassLaunchInfo> GetLaunchUrlAsync(
        LaunchUrlRequest launchUrlRequest,
        CancellationToken cancellationToken = default)
    {
        int brainCertClassId = GetBrainCertClassId(launchUrlRequest.ClassId);

        var response = await brainCertApi.GetLaunchUrlAsync(
            brainCertClassId,
            launchUrlRequest.UserId,
            launchUrlRequest.UserName,
            launchUrlRequest.IsTeacher,
            launchUrlRequest.LessonName,
            launchUrlRequest.CourseName,
            cancellationToken).ConfigureAwait(false);

        if (response.Status != "OK")
        {
            this.logger.LogBrainCertGetLaunchUrlError(response.Error, response);
            throw new Exception($"BrainCert GetLaunchUrl failed: {response.Error}");
        }

        // IsTeacher is echoed from the request; only the URL comes from BrainCert.
        var result = new ClassLaunchInfo
        {
            LaunchUrl = response.Data!.LaunchUrl,
            IsTeacher = launchUrlRequest.IsTeacher
        };
        return result;
    }

    public async Task<List<RecordingDomain>> GetClassRecordingsAsync(
        string classId,
        string? search = null,
        CancellationToken cancellationToken = default)
    {
        int brainCertClassId = GetBrainCertClassId(classId);

        var response = await brainCertApi.GetClassRecordingsAsync(
            brainCertClassId,
            search,
            cancellationToken).ConfigureAwait(false);

        if (response.Status != "OK")
        {
            this.logger.LogBrainCertGetClassRecordingsError(response.Error, response);
            throw new Exception($"BrainCert GetClassRecordings failed: {response.Error}");
        }
        
        // new Uri throws on a recording URL that is not a valid absolute URI, which aborts the
        // whole list. An unparsable duration becomes zero.
        var recordings = response.Data!.Recordings.ConvertAll(r => new RecordingDomain
        {
            ProviderRecordingId = r.RecordingId.ToString(),
            RecordingUrl = new Uri(r.RecordingUrl),
            Duration = ConvertToTimeSpan(r.Duration)
        });
        return recordings;
    }

    /// <summary>
    /// Converts a BrainCert time string to a DateTime. A blank string gives DateTime.MinValue. The
    /// exact 12-hour format is tried first, then a general parse, and MinValue is returned if both
    /// fail.
    /// </summary>
    private static DateTime ConvertToDateTime(string timeString)
    {
        if (string.IsNullOrWhiteSpace(timeString))
        {
            return DateTime.MinValue;
        }
        if (DateTime.TryParseExact(timeString, BrainCertDateFormat,
                CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime dt))
        {
            return dt;
        }
        // This fallback uses the current culture and accepts any layout DateTime recognises, such
        // as ISO strings with a "T" separator.
        if (DateTime.TryParse(timeString, out DateTime dtt))
        {
            return dtt;
        }
        return DateTime.MinValue;
    }

    private static TimeSpan ConvertToTimeSpan(string durationString)
    {
        // A value such as "01:15:30" parses as 1 hour 15 minutes 30 seconds. Null or unparsable
        // text gives TimeSpan.Zero.
        if (TimeSpan.TryParse(durationString, out TimeSpan ts))
        {
            return ts;
        }
        return TimeSpan.Zero;
    }

    /// <summary>
    /// Finds a BrainCertTimeZone member whose name contains the given text, ignoring case, and
    /// returns its numeric value. Partial text can match, so a short fragment may hit an unintended
    /// zone.
    /// </summary>
    private static int? GetTimeZoneValueByCity(string city)
    {
        if (string.IsNullOrWhiteSpace(city))
        {
            return null;
        }

        // Enum.GetValues yields members in ascending value order, so when several names contain
        // the text, the lowest-valued one wins.
        foreach (BrainCertTimeZone zone in Enum.GetValues<BrainCertTimeZone>())
        {
            if (zone.ToString().Contains(city, StringComparison.OrdinalIgnoreCase))
            {
                return (int)zone;
            }
        }
        return null;
    }

    /// <summary>
    /// Works like the time zone lookup but over BrainCertDataCenter, returning the first member in
    /// value order whose name contains the location.
    /// </summary>
    private static int? GetDataCenterValueByName(string location)
    {
        if (string.IsNullOrWhiteSpace(location)) 
        {
            return null;
        }

        foreach (BrainCertDataCenter center in Enum.GetValues<BrainCertDataCenter>())
        {
            string centerName = center.ToString();
            if (centerName.Contains(location, StringComparison.OrdinalIgnoreCase))
            {
                return (int)center;
            }
        }
        return null;
    }

    private static int GetBrainCertClassId(string classId)
    {
        // Null, non-numeric or out-of-range text all give 0.
        return int.TryParse(classId, out int result) ? result : 0;
    }
}
