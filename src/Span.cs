/// <summary>
/// Start index and length of a reply found in a received byte buffer. Both can be changed after
/// construction.
/// </summary>
internal class Span
{
    public int Start
    {
        get { return start; }
        set { start = value; }
    }

    private int start;

    public int Length
    {
        get { return length; }
        set { length = value; }
    }

    private int length;

    public Span(int start, int length)
    {
        Start = start;
        Length = length;
    }
}
