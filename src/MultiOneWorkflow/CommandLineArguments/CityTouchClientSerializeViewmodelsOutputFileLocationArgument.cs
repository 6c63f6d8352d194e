/*
 * Argument class for the "/ctc" flag, which CommandLineArgumentsFactory finds by reading the
 * public FLAG constant through reflection.
 */
using System;
using System.Collections.Generic;

namespace MultiOneWorkflow.CommandLineArguments
{
    class CityTouchClientSerializeViewmodelsOutputFileLocationArgument : ArgumentBaseClass, IArgument
    {
        public const string FLAG = "/ctc";

        public CityTouchClientSerializeViewmodelsOutputFileLocationArgument() : base(FLAG)
        {
        }

        /// <summary>
        /// Only the interface-port listing argument is reported as a poor combination with this
        /// one.
        /// </summary>
        IEnumerable<Type> IArgument.NotRecommendedCombination()
        {
            List<Type> temp = new List<Type>();
            temp.Add(typeof(GetAvailableCommunicationInterfacePortsArgument));
            return temp;
        }
    }
}
