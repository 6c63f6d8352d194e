// Stand-in for the NFC communication module, the hardware interface layer: it reports the NFC interfaces that the
// environment variable MULTIONE_NFC_INTERFACES names, each with its ports (for example "LCN9600;NFC01=COM5,COM6");
// LCN9600, the SimpleSet interface, is its own port. Unset means none is connected.
using System;
using System.Linq;
using CommLayerInterface;

namespace NfcCommunication
{
    public static class NfcCommunicationFactory
    {
        /// <param name="includeSimpleSet">Whether the SimpleSet interface LCN9600 is reported too.</param>
        public static NfcCommunicationModule CreateNfcCommunicationModule(bool includeSimpleSet)
        {
            return new NfcCommunicationModule(includeSimpleSet);
        }
    }

    public class NfcCommunicationModule : IDisposable
    {
        internal const string INTERFACES_VARIABLE = "MULTIONE_NFC_INTERFACES";
        private const string SIMPLESET_INTERFACE = "LCN9600";
        private const string PORT_ITEM_NAME = "Port";

        private readonly bool _includeSimpleSet;

        internal NfcCommunicationModule(bool includeSimpleSet)
        {
            _includeSimpleSet = includeSimpleSet;
        }

        /// <summary>One item per interface: LCN9600 by itself, any other with its ports under its first item.</summary>
        public CommunicationSetting Settings
        {
            get
            {
                var interfaces = (Environment.GetEnvironmentVariable(INTERFACES_VARIABLE) ?? String.Empty)
                    .Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                    .Select(entry => entry.Split('=', 2, StringSplitOptions.TrimEntries))
                    .Where(entry => _includeSimpleSet || entry[0] != SIMPLESET_INTERFACE)
                    .Select(entry => entry[0] == SIMPLESET_INTERFACE ? new ItemValue(entry[0]) : new ItemValue(entry[0],
                        new ItemValue(PORT_ITEM_NAME, (entry.Length > 1 ? entry[1] : String.Empty)
                            .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                            .Select(port => new ItemValue(port)).ToArray())))
                    .ToArray();
                return new CommunicationSetting { Groups = new[] { new SettingGroup { Values = new[] { new SettingValue { Items = interfaces } } } } };
            }
        }

        public void Dispose()
        {
            // The stand-in holds no port open.
        }
    }
}
