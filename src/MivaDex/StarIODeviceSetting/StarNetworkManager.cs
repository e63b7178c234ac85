/*
 * Reads and writes the printer's SteadyLan setting through one named port: Load runs a
 * SteadyLanQuery and wraps the parsed value, and Apply sends a set command and a save command in
 * one write.
 */
using System.Collections.Generic;

namespace MivaDex.StarIODeviceSetting
{
    public class StarNetworkManager
    {
        private readonly string portName;

        private string PortName {
            get { return portName; }
        }

        public StarNetworkManager(string portName)
        {
            this.portName = portName;
        }

        public StarNetworkSetting Load()
        {
            var query = new SteadyLanQuery();
            PortTransfer.QueryPort(query, PortName, string.Empty, 10000);
            return new StarNetworkSetting
            {
                SteadyLan = query.SteadyLan,
            };
        }

        public void Apply(StarNetworkSetting setting)
        {
            var commands = new List<byte>();
            commands.AddRange(SteadyLanCommands.BuildSetCommand(setting.SteadyLan));
            // The save command follows the set command in the same write. If the setting has no
            // byte mapping, such as Unspecified, the set part is empty and only the save command
            // is sent.
            commands.AddRange(SteadyLanCommands.BuildSaveCommand());
            PortTransfer.SendBytes(commands, PortName, string.Empty, 10000);
        }
    }

    public class StarNetworkSetting
    {
        public SteadyLanSetting SteadyLan
        {
           get { return steadyLan; }
           set { steadyLan = value; }
        }

        /// <summary>
        /// Stays Unspecified until Load fills it or a caller assigns a value.
        /// </summary>
        private SteadyLanSetting steadyLan = SteadyLanSetting.Unspecified;
    }
}
