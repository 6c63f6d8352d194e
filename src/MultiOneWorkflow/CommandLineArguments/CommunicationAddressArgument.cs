/*
 * Argument class for the "/addr" flag, found by the factory through its FLAG constant.
 */
using System;
using System.Collections.Generic;

namespace MultiOneWorkflow.CommandLineArguments
{
    class CommunicationAddressArgument : ArgumentBaseClass, IArgument
    {
        public const string FLAG = "/addr";

        public CommunicationAddressArgument() : base(FLAG)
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
