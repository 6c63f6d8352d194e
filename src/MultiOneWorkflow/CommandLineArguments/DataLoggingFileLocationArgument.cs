/*
 * Argument class for the "/dll" flag, located by the factory through its FLAG constant.
 */
using System;
using System.Collections.Generic;

namespace MultiOneWorkflow.CommandLineArguments
{
    class DataLoggingFileLocationArgument : ArgumentBaseClass, IArgument
    {
        public const string FLAG = "/dll";

        public DataLoggingFileLocationArgument() : base(FLAG)
        {
        }

        /// <summary>
        /// Returns the interface-port listing argument and both schedule arguments, matching what
        /// the two schedule arguments list in return.
        /// </summary>
        IEnumerable<Type> IArgument.NotRecommendedCombination()
        {
            List<Type> temp = new List<Type>();
            temp.Add(typeof(GetAvailableCommunicationInterfacePortsArgument));
            temp.Add(typeof(SchedulerArgument));
            temp.Add(typeof(ScheduleOutToConsoleArgument));
            return temp;
        }
    }
}
