/*
 * Declares the /i command-line flag, and names the one argument type that should not be combined
 * with it.
 */
using System;
using System.Collections.Generic;

namespace MultiOneWorkflow.CommandLineArguments
{
    class InterfaceArgument : ArgumentBaseClass, IArgument
    {
        public const string FLAG = "/i";

        public InterfaceArgument() : base(FLAG)
        {
        }

        /// <summary>
        /// The implementation is explicit, so this list is reachable only through IArgument, and
        /// each call builds a new list.
        /// </summary>
        IEnumerable<Type> IArgument.NotRecommendedCombination()
        {
            List<Type> temp = new List<Type>();
            temp.Add(typeof(GetAvailableCommunicationInterfacePortsArgument));
            return temp;
        }
    }
}
