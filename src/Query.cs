/*
 * Bytes to send, and a parser over the first count reply bytes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

internal interface Query
{
    ReadOnlyCollection<byte> CommandBytes { get; }

    ParseResult ParseResponse(IEnumerable<byte> data, int count);
}
