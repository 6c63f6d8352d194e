/*
 * Argument class for the "/identifyonly" flag, located by the factory through its FLAG constant.
 */
using System;
using System.Collections.Generic;

namespace MultiOneWorkflow.CommandLineArguments
{
    class IdentifyArgument : ArgumentBaseClass, IArgument
    {
        public const string FLAG = "/identifyonly";

        public IdentifyArgument() : base(FLAG)
        {
        }

        /// <summary>
        /// Lists only the two schedule arguments, not the interface-port listing argument.
        /// </summary>
        IEnumerable<Type> IArgument.NotRecommendedCombination()
        {
            List<Type> temp = new List<Type>();
            temp.Add(typeof(SchedulerArgument));
            temp.Add(typeof(ScheduleOutToConsoleArgument));
            return temp;
        }
    }
}
