/*
 * Argument class for the "/w" flag, found by the factory through its FLAG constant.
 */
using System;
using System.Collections.Generic;

namespace MultiOneWorkflow.CommandLineArguments
{
    class WorkflowFileArgument : ArgumentBaseClass, IArgument
    {
        public const string FLAG = "/w";

        public WorkflowFileArgument() : base(FLAG)
        {
        }

        /// <summary>
        /// Only the interface-port listing argument is reported as a poor combination.
        /// </summary>
        IEnumerable<Type> IArgument.NotRecommendedCombination()
        {
            List<Type> temp = new List<Type>();
            temp.Add(typeof(GetAvailableCommunicationInterfacePortsArgument));
            return temp;
        }
    }
}
