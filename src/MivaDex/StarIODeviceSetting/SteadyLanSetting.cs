/*
 * SteadyLAN modes; Unspecified, the default, also stands for unknown reported modes.
 */
namespace MivaDex.StarIODeviceSetting
{
    public enum SteadyLanSetting
    {
        Unspecified,
        Disable,
        iOS,
        Android,
        Windows,
    }
}
