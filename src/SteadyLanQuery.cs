/*
 * Holds the SteadyLan query command and decodes the printer's reply into a SteadyLanSetting.
 * QueryOpenPort sends CommandBytes and then calls ParseResponse on the growing receive buffer
 * until it returns Success, and a Success also stores the decoded value.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using MivaDex.StarIODeviceSetting;

internal class SteadyLanQuery : Query
{
    public SteadyLanSetting SteadyLan
    {
        // Reading this before a successful parse throws, because the value is set only when a
        // reply is matched.
        get
        {
            if (!steadyLan.HasValue)
            {
                throw new InvalidOperationException(ResourceStrings.GetString(11593));
            }

            return steadyLan.Value;
        }
        protected set
        {
            steadyLan = value;
        }
    }

    private SteadyLanSetting? steadyLan = null;

    private readonly ReadOnlyCollection<byte> queryBytes =
        new ReadOnlyCollection<byte>(SteadyLanCommands.QueryCommand());

    public ReadOnlyCollection<byte> CommandBytes
    {
        get { return queryBytes; }
    }

    public ParseResult ParseResponse(IEnumerable<byte> data, int count)
    {
        var replyLength = 11;

        // A reply is 11 bytes long, so fewer received bytes can't hold one and the caller keeps
        // reading.
        if (count < replyLength)
        {
            return new ParseResult(ParseStatus.Incompleted);
        }

        var bytes = data.ToArray();
        // Tries every start position that leaves room for 11 bytes, which skips any leading noise.
        // For example, if count is 13 and the reply follows 2 stray bytes, the match is at i = 2
        // and the result is Span(2, 11).
        for (var i = 0; i <= (count - replyLength); i++)
        {
            if (bytes[i] == 0x1b)
            {
                if ((bytes[i + 1] == 0x1d)
                    && (bytes[i + 2] == 0x29)
                    && (bytes[i + 3] == 0x4e)
                    && (bytes[i + 4] == 0x02)
                    && (bytes[i + 5] == 0x00)
                    && (bytes[i + 6] == 0x49)
                    && (bytes[i + 7] == 0x01)
                    && (bytes[i + 9] == 0x0a)
                    && (bytes[i + 10] == 0x00))
                {
                    var settings = new Dictionary<byte, SteadyLanSetting>
                    {
                    { 0x00, SteadyLanSetting.Disable },
                    { 0x01, SteadyLanSetting.iOS },
                    { 0x02, SteadyLanSetting.Android },
                    { 0x03, SteadyLanSetting.Windows },
                    };

                    // Byte 8 carries the value. A byte outside the table still counts as a match
                    // but leaves the setting Unspecified.
                    SteadyLan = SteadyLanSetting.Unspecified;
                    if (settings.ContainsKey(bytes[i + 8]))
                    {
                        SteadyLan = settings[bytes[i + 8]];
                    }

                    return new ParseResult(
                        ParseStatus.Success,
                        new Span(i, replyLength));
                }
            }
        }

        return new ParseResult(ParseStatus.Incompleted);
    }
}
