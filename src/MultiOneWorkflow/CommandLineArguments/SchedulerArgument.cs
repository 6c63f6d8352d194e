/*
 * Argument class for the "/s" flag, located by the factory through its FLAG constant.
 */
using System;
using System.Collections.Generic;

namespace MultiOneWorkflow.CommandLineArguments
{
    class SchedulerArgument : ArgumentBaseClass, IArgument
    {
        public const string FLAG = "/s";

        public SchedulerArgument() : base(FLAG)
        {
        }

        /// <summary>
        /// Returns the same eight types as ScheduleOutToConsoleArgument. The feature file, label
        /// and data-logging arguments list both schedule arguments back, while IdentifyArgument
        /// lists both as well.
        /// </summary>
        IEnumerable<Type> IArgument.NotRecommendedCombination()
        {
            List<Type> temp = new List<Type>();
            temp.Add(typeof(GetAvailableCommunicationInterfacePortsArgument));
            temp.Add(typeof(FeatureFileArgument));
            temp.Add(typeof(GenerateAndExportLabelDataArgument));
            temp.Add(typeof(IncludeUniqueIdOfDeviceInLabelDataArgument));
            temp.Add(typeof(DataLoggingFileLocationArgument));
            temp.Add(typeof(DataLoggingFileGenerationFrequencyArgument));
            temp.Add(typeof(DataLoggingReadDevicePropertiesArgument));
            temp.Add(typeof(IdentifyArgument));
            return temp;
        }
    }
}
