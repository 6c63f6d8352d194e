/*
 * Argument class for the "/il" flag. It reports poor combinations with almost every other
 * argument, while most of those list it in return.
 */
using System;
using System.Collections.Generic;

namespace MultiOneWorkflow.CommandLineArguments
{
    class GetAvailableCommunicationInterfacePortsArgument : ArgumentBaseClass, IArgument
    {
        public const string FLAG = "/il";

        public GetAvailableCommunicationInterfacePortsArgument() : base(FLAG)
        {
        }

        /// <summary>
        /// Lists nineteen argument types; IdentifyArgument and VerbosityArgument are the two
        /// concrete argument classes left out, so either can accompany "/il" without being reported
        /// from this side.
        /// </summary>
        IEnumerable<Type> IArgument.NotRecommendedCombination()
        {
            List<Type> temp = new List<Type>();
            temp.Add(typeof(CityTouchClientSerializeViewmodelsOutputFileLocationArgument));
            temp.Add(typeof(CommunicationAddressArgument));
            temp.Add(typeof(CommunicationInterfacePortArgument));
            temp.Add(typeof(ContinueOnRecoverableErrorArgument));
            temp.Add(typeof(DataLoggingFileGenerationFrequencyArgument));
            temp.Add(typeof(DataLoggingFileLocationArgument));
            temp.Add(typeof(DataLoggingReadDevicePropertiesArgument));
            temp.Add(typeof(FeatureFileArgument));
            temp.Add(typeof(GenerateAndExportLabelDataArgument));
            temp.Add(typeof(IncludeUniqueIdOfDeviceInLabelDataArgument));
            temp.Add(typeof(ProtocolArgument));
            temp.Add(typeof(ScheduleOutToConsoleArgument));
            temp.Add(typeof(SchedulerArgument));
            temp.Add(typeof(SupportedDevicesFileArgument));
            temp.Add(typeof(WorkflowFileArgument));
            temp.Add(typeof(PrintingGetAvailableLabelsArgument));
            temp.Add(typeof(PrintingGetAvailablePrintersArgument));
            temp.Add(typeof(PrintingSelectedLabelArgument));
            temp.Add(typeof(PrintingSelectedPrinterArgument));
            return temp;
        }
    }
}
