/*
 * Argument class for the "/f" flag, located by the factory through its FLAG constant.
 */
using System;
using System.Collections.Generic;

namespace MultiOneWorkflow.CommandLineArguments
{
    class FeatureFileArgument : ArgumentBaseClass, IArgument
    {
        public const string FLAG = "/f";

        public FeatureFileArgument() : base(FLAG)
        {
        }

        /// <summary>
        /// Returns the interface-port listing argument and both schedule arguments, which also name
        /// this class.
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
