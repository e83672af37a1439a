namespace Substantive.ConnectServices.VirtualClassroom;

/// <summary>
/// Marks a boolean that goes to the provider as a digit, in the order the format names.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
internal sealed class BooleanQueryAttribute(Format format) : Attribute
{
    public Format Format { get; } = format;
}

internal enum Format
{
    OneZero,
    ZeroOne
}
