/// <summary>
/// Outcome of parsing a reply: a status plus where the reply was found. The one-argument form uses
/// start 0 and length 0.
/// </summary>
internal class ParseResult
{
    private readonly ParseStatus status;

    public ParseStatus Status
    {
        get { return status; }
    }

    private readonly Span detail;

    public Span Detail
    {
        get { return detail; }
    }

    public ParseResult(ParseStatus status, Span detail)
    {
        this.status = status;
        this.detail = detail;
    }

    public ParseResult(ParseStatus status)
    : this(status, new Span(0, 0))
    {
    }
}
