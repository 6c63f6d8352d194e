/*
 * Argument class for the "/id" flag, found by the factory through its FLAG constant.
 */
using System;
using System.Collections.Generic;

namespace MultiOneWorkflow.CommandLineArguments
{
    class CommunicationInterfacePortArgument : ArgumentBaseClass, IArgument
    {
        public const string FLAG = "/id";

        public CommunicationInterfacePortArgument() : base(FLAG)
        {
        }

        /// <summary>
        /// Public rather than explicit, so it can be called on the class type too; only lists the
        /// interface-port listing argument.
        /// </summary>
        public IEnumerable<Type> NotRecommendedCombination()
        {
            List<Type> temp = new List<Type>();
            temp.Add(typeof(GetAvailableCommunicationInterfacePortsArgument));
            return temp;
        }
    }
}
