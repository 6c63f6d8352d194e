// Stand-in for the DALI communication module, the hardware interface layer: it reports the DALI interface ports that
// the environment variable MULTIONE_DALI_PORTS names (for example "COM3;COM4"); unset means none is connected.
using System;
using System.Linq;
using CommLayerInterface;

namespace DaliCommunicationModule
{
    public static class DaliCommunicationFactory
    {
        public static DaliCommHandler CreateDaliCommHandler()
        {
            return new DaliCommHandler();
        }
    }

    public class DaliCommHandler : IDisposable
    {
        internal const string PORTS_VARIABLE = "MULTIONE_DALI_PORTS";
        private const string INTERFACE_NAME = "DALI USB";
        private const string PORT_ITEM_NAME = "Port";

        /// <summary>One interface type, whose port item lists the connected ports.</summary>
        public CommunicationSetting Settings
        {
            get
            {
                var ports = (Environment.GetEnvironmentVariable(PORTS_VARIABLE) ?? String.Empty)
                    .Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                    .Select(port => new ItemValue(port)).ToArray();
                var interfaceType = new ItemValue(INTERFACE_NAME, new ItemValue(PORT_ITEM_NAME, ports));
                return new CommunicationSetting { Groups = new[] { new SettingGroup { Values = new[] { new SettingValue { Items = new[] { interfaceType } } } } } };
            }
        }

        public void Dispose()
        {
            // The stand-in holds no port open.
        }
    }
}
