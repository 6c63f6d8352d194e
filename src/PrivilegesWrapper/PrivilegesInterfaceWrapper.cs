/*
 * Implements the privileges adapter by forwarding each call to exported functions of a native
 * library through P/Invoke. Construction registers a managed callback with the native side, and
 * each native invocation of that callback raises PrivilegesChanged; finalization unregisters the
 * same delegate. Most members pass their arguments straight through. The table and string getters
 * follow a fixed pattern: obtain a native pointer, copy its contents into managed objects, then
 * hand the pointer back to the matching native free function. The license creation, disposal and
 * debug functions are public static, so they are called directly on the class rather than through
 * the interface.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace PrivilegesWrapper
{
    internal class PrivilegesInterfaceWrapper : IPrivilegesAdapter
    {
        /// <summary>
        /// Signature of the native callback; Cdecl matches the convention used by every import in
        /// this class.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void PrivilegesChangedDelegate(bool result);

        /// <summary>
        /// Held in a field so the delegate stays reachable for the object's lifetime. The native
        /// library keeps only a function pointer to it, which the garbage collector does not track.
        /// </summary>
        private readonly PrivilegesChangedDelegate _eventHandler;

        /// <summary>
        /// guid is marshalled as an ANSI string under the default P/Invoke character set.
        /// </summary>
        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void CreateCliLicense(string guid);

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void CreateWorkflowLicense();

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void CreateEngineeringLicense(string guid);

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void CreateDevelopmentLicense(string guid);

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DisposeLicense();

        /// <summary>
        /// Takes operation then feature, the reverse of the argument order of
        /// OperationAllowedOnFeatureWin32.
        /// </summary>
        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DebugAddOperationOnFeatureWin32(FeatureOperation operation, Feature feature);

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DebugAddOperationOnPluginWin32(PluginOperation operation, Plugin plugin);

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DebugActivateWin32();

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void HookToPrivilegesChangedEventWin32(PrivilegesChangedDelegate func);

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void UnHookToPrivilegesChangedEventWin32(PrivilegesChangedDelegate func);

        /// <summary>
        /// I1 marshalling reads the native result as a one-byte boolean instead of the default
        /// four-byte Win32 BOOL.
        /// </summary>
        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool GetIsActivatedWin32();

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool GetIsDeactivatedByUserWin32();

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetIsDeactivatedByUserWin32(bool value);

        /// <summary>
        /// Takes an array plus an explicit count, since the native side receives only a pointer to
        /// the first element.
        /// </summary>
        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetDisplayableLicenseDetailsFeaturesToSkipWin32(Feature[] features, int numberOfFeaturesToSkip);

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetDisplayableLicenseDetailsPluginsToSkipWin32(Plugin[] plugins, int numberOfPluginsToSkip);

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ForceUpdateWin32();

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        // ReSharper disable once InconsistentNaming
        private static extern bool DeActivateWin32();

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ProxyResult UpdateProxySettings32(string address);

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern LicenseGenuineResult GetIsLicenseGenuineWin32(bool forceCheck);

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool OperationAllowedOnFeatureWin32(Feature feature, FeatureOperation operation);

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool OperationAllowedOnPluginWin32(Plugin plugin, PluginOperation operation);

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool ShowAllowedOnFeatureWin32(Feature feature);

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool ShowAllowedOnPluginWin32(Plugin plugin);

        /// <summary>
        /// Returns a pointer to a DisplayableDetails block that must be released with
        /// FreeDisplayableDetailsWin32 once it has been read.
        /// </summary>
        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr GetDisplayablePrivilegesWin32();

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr GetDisplayablePluginPrivilegesWin32();

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr GetDisplayableLicenseDetailsWin32();

        /// <summary>
        /// Returned as IntPtr rather than string so the caller can copy the text and then release
        /// the native buffer itself.
        /// </summary>
        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern IntPtr GetDisplayableBackdoorCodeWin32();

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern IntPtr GetDisplayablePluginBackdoorCodeWin32();

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr GetOrderNumberWin32();

        /// <summary>
        /// The free functions are paired with the getters above: one for details tables, one for
        /// both backdoor strings, and one for the order number.
        /// </summary>
        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void FreeDisplayableDetailsWin32(IntPtr properties);

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void FreeDisplayableBackdoorCodeWin32(IntPtr backdoorCode);

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void FreeOrderNumberWin32(IntPtr orderNumber);

        /// <summary>
        /// The field is assigned before hooking, so the same delegate instance that is registered
        /// here is the one later unregistered.
        /// </summary>
        internal PrivilegesInterfaceWrapper()
        {
            _eventHandler = InvokePrivilegesChanged;
            HookToPrivilegesChangedEventWin32(_eventHandler);
        }

        /// <summary>
        /// Runs on the finalizer thread when the object is collected and passes the stored delegate
        /// to the native unhook function.
        /// </summary>
        ~PrivilegesInterfaceWrapper()
        {
            UnHookToPrivilegesChangedEventWin32(_eventHandler);
        }

        public event EventHandler<PrivilegesInitEventArgs> PrivilegesChanged;

        /// <summary>
        /// Queried from native code on every read; nothing is cached on the managed side.
        /// </summary>
        public bool IsActivated => GetIsActivatedWin32();

        public bool IsDeactivatedByUser
        {
            get => GetIsDeactivatedByUserWin32();
            set => SetIsDeactivatedByUserWin32(value);
        }

        public void SetDisplayableLicenseDetailsFeaturesToSkip(List<Feature> featuresToSkip)
        {
            // The list is copied to an array because P/Invoke marshals arrays, not List<T>. A null
            // list throws NullReferenceException here.
            var nativeArray = featuresToSkip.ToArray();
            SetDisplayableLicenseDetailsFeaturesToSkipWin32(nativeArray, featuresToSkip.Count);
        }

        public void SetDisplayableLicenseDetailsPluginsToSkip(List<Plugin> pluginsToSkip)
        {
            var nativeArray = pluginsToSkip.ToArray();
            SetDisplayableLicenseDetailsPluginsToSkipWin32(nativeArray, pluginsToSkip.Count);
        }

        public void ForceUpdate()
        {
            ForceUpdateWin32();
        }

        public bool DeActivate()
        {
            return DeActivateWin32();
        }

        public ProxyResult UpdateProxySettings(string address)
        {
            return UpdateProxySettings32(address);
        }

        public LicenseGenuineResult IsLicenseGenuine(bool forceCheck)
        {
            return GetIsLicenseGenuineWin32(forceCheck);
        }

        public bool OperationAllowedOnFeature(Feature feature, FeatureOperation operation)
        {
            return OperationAllowedOnFeatureWin32(feature, operation);
        }

        public bool OperationAllowedOnPlugin(Plugin plugin, PluginOperation operation)
        {
            return OperationAllowedOnPluginWin32(plugin, operation);
        }

        public bool ShowAllowedOnFeature(Feature feature)
        {
            return ShowAllowedOnFeatureWin32(feature);
        }

        public bool ShowAllowedOnPlugin(Plugin plugin)
        {
            return ShowAllowedOnPluginWin32(plugin);
        }

        public Dictionary<string, string> GetDisplayablePrivileges()
        {
            // All three table getters share MarshalDisplayableDetailsStruct, which also frees the
            // native block.
            var pointer = GetDisplayablePrivilegesWin32();
            return MarshalDisplayableDetailsStruct(pointer);
        }

        public Dictionary<string, string> GetDisplayablePluginPrivileges()
        {
            var pointer = GetDisplayablePluginPrivilegesWin32();
            return MarshalDisplayableDetailsStruct(pointer);
        }

        public Dictionary<string, string> GetDisplayableLicenseDetails()
        {
            var pointer = GetDisplayableLicenseDetailsWin32();
            return MarshalDisplayableDetailsStruct(pointer);
        }

        public string GetDisplayableBackdoorCode()
        {
            // The text is copied into a managed string before the buffer is freed, since reading
            // after the free would touch released memory. PtrToStringAnsi returns null for a zero
            // pointer, and the free still runs before the null check throws.
            var pointer = GetDisplayableBackdoorCodeWin32();
            var backdoorCode = Marshal.PtrToStringAnsi(pointer);
            FreeDisplayableBackdoorCodeWin32(pointer);
            if (backdoorCode == null)
            {
                throw new ContextMarshalException("Marshalling displayable backdoor went wrong");
            }
            return backdoorCode;
        }

        public string GetDisplayablePluginBackdoorCode()
        {
            // Uses the same free function as the non-plugin backdoor code.
            var pointer = GetDisplayablePluginBackdoorCodeWin32();
            var backdoorCode = Marshal.PtrToStringAnsi(pointer);
            FreeDisplayableBackdoorCodeWin32(pointer);
            if (backdoorCode == null)
            {
                throw new ContextMarshalException("Marshalling plugin backdoor went wrong");
            }
            return backdoorCode;
        }

        public string GetOrderNumber()
        {
            var pointer = GetOrderNumberWin32();
            // Same order as the backdoor getters: copy, free, then throw if the copy was null.
            var orderNumber = Marshal.PtrToStringAnsi(pointer);
            FreeOrderNumberWin32(pointer);
            if (orderNumber == null)
            {
                throw new ContextMarshalException("Marshalling ordernummer went wrong");
            }
            return orderNumber;
        }

        /// <summary>
        /// Reads the DisplayableDetails header at pointer, walks its Detail records, and builds a
        /// name-to-details dictionary. The native block is freed before each of the two marshalling
        /// throws and after the loop completes.
        /// </summary>
        private Dictionary<string, string> MarshalDisplayableDetailsStruct(IntPtr pointer)
        {
            var readStruct = Marshal.PtrToStructure(pointer, typeof(DisplayableDetails));
            if (readStruct == null)
            {
                FreeDisplayableDetailsWin32(pointer);
                throw new ContextMarshalException("Marshalling DisplayableDetails struct went wrong");
            }
            var details = (DisplayableDetails) readStruct;
            // A count of zero or less skips the loop and yields an empty dictionary.
            var arraySize = details.NumberOfDetails;
            var dictionary = new Dictionary<string, string>();
            var items = details.Details;

            for (var i = 0; i < arraySize; i++)
            {
                var itemRead = Marshal.PtrToStructure(items, typeof(Detail));
                if (itemRead == null)
                {
                    FreeDisplayableDetailsWin32(pointer);
                    throw new ContextMarshalException("Marshalling Detail struct went wrong");
                }
                var item = (Detail) itemRead;

                // Dictionary.Add throws ArgumentException if two entries share a Name, and
                // ArgumentNullException if a Name is null.
                dictionary.Add(item.Name, item.Details);
                // Advances by the managed size of Detail, which is two pointers. In a 64-bit
                // process that is 16 bytes, so a count of 3 reads at base, base+16 and base+32; a
                // 32-bit process uses 8 bytes per entry.
                items = (IntPtr) (items.ToInt64() + Marshal.SizeOf(typeof(Detail)));
            }

            // Freed only after the loop because the Detail records live inside this block;
            // PtrToStructure has already copied their strings.
            FreeDisplayableDetailsWin32(pointer);
            return dictionary;
        }

        /// <summary>
        /// Target of the native callback; the null-conditional call means a notification with no
        /// subscribers is simply dropped.
        /// </summary>
        private void InvokePrivilegesChanged(bool result)
        {
            PrivilegesChanged?.Invoke(this, new PrivilegesInitEventArgs(result));
        }
    }
}
