/*
 * Argument class for the "/v" flag, found by the factory through its FLAG constant.
 */
using System;
using System.Collections.Generic;

namespace MultiOneWorkflow.CommandLineArguments
{
    class VerbosityArgument : ArgumentBaseClass, IArgument
    {
        public const string FLAG = "/v";

        public VerbosityArgument() : base(FLAG)
        {
        }

        /// <summary>
        /// Returns an empty list, so no argument is reported as a poor match.
        /// </summary>
        IEnumerable<Type> IArgument.NotRecommendedCombination()
        {
            return new List<Type>();
        }
    }
}
