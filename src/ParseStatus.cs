/// <summary>
/// Outcome of parsing a reply: complete, needs more bytes, or malformed.
/// </summary>
internal enum ParseStatus
{
    Success,
    Incompleted,
    BadFormat,
}
