/// <summary>
/// The message table is hidden and not part of this source, so each message is given as its
/// number, such as "11614".
/// </summary>
internal class ResourceStrings
{
    public static string GetString(int number)
    {
        return number.ToString();
    }
}
