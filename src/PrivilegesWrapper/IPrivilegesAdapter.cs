/*
 * Defines the privileges and licensing contract used within the wrapper assembly, along with the
 * enums and interop structs it exchanges with native code. Callers ask whether an operation or
 * display is allowed for each feature or plugin, read activation and genuineness state, and fetch
 * displayable key/value tables and strings. The implementing wrapper passes the enums' explicit
 * integer values to native calls and reads the two sequential structs from native memory. Their
 * numbering and field order are therefore part of that binary contract.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PrivilegesWrapper
{
    internal interface IPrivilegesAdapter
    {
        /// <summary>
        /// Raised when the privileges state changes; the event args carry a single boolean result.
        /// </summary>
        event EventHandler<PrivilegesInitEventArgs> PrivilegesChanged;

        bool IsActivated { get; }

        bool IsDeactivatedByUser { get; set; }

        ProxyResult UpdateProxySettings(string address);

        /// <summary>
        /// Each call passes the whole list at once; an empty list is passed as a zero-length array
        /// with a count of zero.
        /// </summary>
        void SetDisplayableLicenseDetailsFeaturesToSkip(List<Feature> featuresToSkip);
        void SetDisplayableLicenseDetailsPluginsToSkip(List<Plugin> pluginsToSkip);

        void ForceUpdate();

        bool DeActivate();

        /// <summary>
        /// forceCheck is passed straight through, and non-Ok outcomes come back as
        /// LicenseGenuineResult values rather than exceptions.
        /// </summary>
        LicenseGenuineResult IsLicenseGenuine(bool forceCheck);

        /// <summary>
        /// operation is a FeatureOperation flags value, so several operations can be combined, for
        /// example EnabledRead | EnabledWrite = 4 + 2 = 6.
        /// </summary>
        bool OperationAllowedOnFeature(Feature feature, FeatureOperation operation);

        bool OperationAllowedOnPlugin(Plugin plugin, PluginOperation operation);

        bool ShowAllowedOnFeature(Feature feature);

        bool ShowAllowedOnPlugin(Plugin plugin);

        /// <summary>
        /// The returned dictionaries map each entry's name to its details text; the implementation
        /// throws ContextMarshalException if a native entry cannot be read.
        /// </summary>
        Dictionary<string, string> GetDisplayablePrivileges();

        Dictionary<string, string> GetDisplayablePluginPrivileges();

        Dictionary<string, string> GetDisplayableLicenseDetails();

        /// <summary>
        /// In the implementation, the string getters throw ContextMarshalException when the native
        /// side yields no string.
        /// </summary>
        string GetDisplayableBackdoorCode();

        string GetDisplayablePluginBackdoorCode();

        string GetOrderNumber();
    }

    /// <summary>
    /// Numbered explicitly because values cross to native calls as integers. Inserting or
    /// renumbering a member changes which feature the native side checks.
    /// </summary>
    internal enum Feature
    {
        Dynadimmer = 0,
        Aoc = 1,
        LineSwitch = 2,
        Mtp = 3,
        Clo = 4,
        LampSelection = 5,
        CorridorMode = 6,
        EnergyMeter = 7,
        Emergency = 8,
        BurnIn = 9,
        QuickLampStart = 10,
        AmpDim = 11,
        InterfaceSelection = 12,
        Ast = 13,
        Eol = 14,
        WorkingHours = 15,
        MinDimLevel1To10V = 16,
        Alo = 17,
        ActiLumeGeneral = 18,
        ActiLumeMode = 19,
        ActiLumeScene = 20,
        TouchAndDim = 21,
        Lsc = 22,
        Diagnostics = 23,
        ActiveCooling = 24,
        MinDimLevel = 25,
        LumiStep = 26,
        ActiLumeWirelessGeneral = 27,
        ActiLumeWirelessMode = 28,
        ActiLumeWirelessScene = 29,
        ActiLumeWiredGeneral = 30,
        ActiLumeWiredMode = 31,
        ActiLumeWiredScene = 32,
        DaliPowerSupply = 33,
        DriverAddressing = 34,
        CloLite = 35,
        Owp = 36,
        PowerBox = 37,
        ComBox = 38,
        ComBoxReadOnly = 39,
        DeviceInfo = 40,
        LumenSelection = 41,
        Cct = 42,
        FactoryLink = 43,
        AloMin = 44,
        OccupancyDaylight = 45,
        FieldTaskTuning = 46,
        Lsi = 47,
        CodedLight = 48,
        CodedLightInjector = 49,
        CodedLightPwm = 50,
        Fcc = 51,
        OemTraceability = 52,
        Dali102 = 53,
        NtcOnLedSet = 54,
        FttOsDh = 55,
        Lcu2070 = 56,
        CodedMains = 57,
        DriverTemperatureProtection = 58,
        Lcu2071 = 59,
        DloDls = 60,
        OsGlb = 61,
        StepDimming = 62,
        SrBridgeZtvOutput = 63,
        CodedMainsReceiver = 64,
        SrBridgeRelaySwitchedOutput = 65,
        SrBridgeLoadSpecification = 66,
        DwellTime = 67,
        AocMultiChannel = 68,
        CloMultiChannel = 69,
        MotorControl = 70,
        CctMultiChannel = 71,
        ResetModulesValuesCommand = 72,
        SrPowerSupply = 73,
        DiagnosticsMotorController = 74,
        CodedLightRandomize = 75
    }

    /// <summary>
    /// Passed to native calls as integers, like Feature, so the explicit numbers must stay fixed.
    /// </summary>
    internal enum Plugin
    {
        DriverSupportPlugin = 0,
        ProPlugin = 1
    }

    /// <summary>
    /// Bit flags combined with |. All = 511 is the sum of every bit from 1 to 256, so it sets all
    /// nine operations.
    /// </summary>
    [Flags]
    internal enum FeatureOperation
    {
        None = 0,
        Save = 1,
        EnabledWrite = 2,
        EnabledRead = 4,
        EnabledLoad = 8,
        EnabledModify = 16,
        ConfigurationWrite = 32,
        ConfigurationRead = 64,
        ConfigurationLoad = 128,
        ConfigurationModify = 256,
        All = 511
    }

    /// <summary>
    /// PluginDisabled is the zero value, meaning no bits are set.
    /// </summary>
    [Flags]
    internal enum PluginOperation
    {
        PluginDisabled = 0,
        PluginEnabled = 1
    }

    internal enum ProxyResult
    {
        Ok = 0,
        Unknown = 1,
        Failed = 2
    }

    /// <summary>
    /// Values correspond one-to-one to the integer returned by the native genuineness check, so
    /// their numbering must not change.
    /// </summary>
    internal enum LicenseGenuineResult
    {
        Ok = 0,
        Unknown = 1,
        Failed = 2,
        InvalidProductKey = 3,
        ProductNeedsToBeActivated = 4,
        ConnectionToTheServerFailed = 5,
        AlreadyActivatedAndMaxReached = 6,
        KeyRevoked = 7,
        GuidDoesNotMatch = 8,
        TurboActivateDatFailedToLoad = 9,
        ActivationExpired = 10,
        Reactivate = 11,
        HardwareIdGenerationFailed = 12,
        BufferToSmall = 13,
        Permission = 14,
        FlagsPassedInvalid = 15,
        VirtualMachineNotAllowed = 16,
        ExtraDataToLong = 17,
        InvalidArgs = 18,
        KeyForTurbofloatNotTurboactivate = 19,
        ConnectionToTheServerFailedWaitFiveHours = 20,
        TrialIsCorrupted = 21,
        TrialExtentionAlreadyUsed = 22,
        AndroidInitialisationNotDone = 23
    }

    /// <summary>
    /// Mirrors one native entry as two ANSI string pointers in declaration order; marshalling
    /// copies both into managed strings.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal struct Detail
    {
        [MarshalAs(UnmanagedType.LPStr)]
        public string Name;

        [MarshalAs(UnmanagedType.LPStr)]
        public string Details;
    }

    /// <summary>
    /// Native header for a detail table: a pointer to the first of NumberOfDetails contiguous
    /// Detail records, followed by the count.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal struct DisplayableDetails
    {
        public IntPtr Details;

        public int NumberOfDetails;
    }
}
