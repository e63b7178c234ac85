/*
 * Command-line sample that connects to the port named by the first argument and applies the
 * SteadyLAN mode named by an optional second argument. It then prints the mode read back,
 * returning 1 when a setting call fails.
 */
using System;
using MivaDex.StarIODeviceSetting;

/// <summary>
/// dotnet run --project example -- TCP:127.0.0.1[:port] [MODE]
/// </summary>
internal class Program
{
    public static int Main(string[] args)
    {
        var manager = new StarNetworkManager(args[0]);
        try
        {
            if (args.Length > 1)
            {
                manager.Apply(new StarNetworkSetting
                {
                    SteadyLan = Enum.Parse<SteadyLanSetting>(args[1]),
                });
            }

            Console.WriteLine("SteadyLAN: " + manager.Load().SteadyLan);
            return 0;
        }
        catch (StarIODeviceSettingException ex)
        {
            Console.WriteLine("Failed: " + ex.Message);
            return 1;
        }
    }
}
