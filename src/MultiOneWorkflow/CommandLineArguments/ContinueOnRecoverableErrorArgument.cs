/*
 * Argument class for the "/c" flag, found by the factory through its FLAG constant.
 */
using System;
using System.Collections.Generic;

namespace MultiOneWorkflow.CommandLineArguments
{
    class ContinueOnRecoverableErrorArgument : ArgumentBaseClass, IArgument
    {
        public const string FLAG = "/c";

        public ContinueOnRecoverableErrorArgument() : base(FLAG)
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
