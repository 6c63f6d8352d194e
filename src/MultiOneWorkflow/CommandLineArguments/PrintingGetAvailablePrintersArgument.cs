/*
 * Argument class for the "/prl" flag, found by the factory through its FLAG constant.
 */
using System;
using System.Collections.Generic;

namespace MultiOneWorkflow.CommandLineArguments
{
    class PrintingGetAvailablePrintersArgument : ArgumentBaseClass, IArgument
    {
        public const string FLAG = "/prl";

        public PrintingGetAvailablePrintersArgument() : base(FLAG)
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
