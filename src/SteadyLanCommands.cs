/*
 * Supplies the fixed byte sequences for querying, setting and saving the SteadyLan mode.
 */
using System.Collections.Generic;
using MivaDex.StarIODeviceSetting;

internal class SteadyLanCommands
{
    public static byte[] QueryCommand()
    {
        return new byte[] { 0x1b, 0x1d, 0x29, 0x4e, 0x02, 0x00, 0x49, 0x01 };
    }

    /// <summary>
    /// Maps Disable, iOS, Android and Windows to the value byte placed last in the set command. Any
    /// other setting returns an empty array, so nothing is sent for it.
    /// </summary>
    public static byte[] BuildSetCommand(SteadyLanSetting setting)
    {
        var values = new Dictionary<SteadyLanSetting, byte>
        {
            { SteadyLanSetting.Disable, 0x00 },
            { SteadyLanSetting.iOS, 0x01 },
            { SteadyLanSetting.Android, 0x02 },
            { SteadyLanSetting.Windows, 0x03 },
        };

        if (!values.ContainsKey(setting))
        {
            return new byte[] { };
        }

        return new byte[] { 0x1b, 0x1d, 0x29, 0x4e, 0x03, 0x00, 0x39, 0x01, values[setting], };
    }

    public static byte[] BuildSaveCommand()
    {
        return new byte[] { 0x1b, 0x1d, 0x29, 0x4e, 0x03, 0x00, 0x70, 0x01, 0x00, };
    }
}
