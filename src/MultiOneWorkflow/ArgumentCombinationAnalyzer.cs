/*
 * Reports pairs of parsed command-line arguments that should not be used together.
 * CombinationsNotRecommended has the factory turn the raw strings into IArgument objects. For each
 * argument, it then finds every argument whose NotRecommendedCombination list names that
 * argument's runtime type, and returns each pair once.
 */
using MultiOneWorkflow.CommandLineArguments;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MultiOneWorkflow
{
    internal class ArgumentCombinationAnalyzer
    {
        private readonly CommandLineArgumentsFactory _factory;
        public ArgumentCombinationAnalyzer(CommandLineArgumentsFactory factory)
        {
            if (factory == null)
            {
                throw new ArgumentNullException("factory", 
                    string.Format("Cannot create an instance of {0}. Parameter is null.", 
                    nameof(ArgumentCombinationAnalyzer)));
            }
            _factory = factory;
        }
        /// <summary>
        /// A pair is stored as (argument whose type is listed, argument that lists it), and both
        /// orders are marked as used. So if A lists B's type and B lists A's type, only the pair
        /// met first is returned.
        /// </summary>
        public List<KeyValuePair<IArgument, IArgument>> CombinationsNotRecommended(string[] args)
        {
            var arguments = _factory.Create(args);
            var result = new List<KeyValuePair<IArgument, IArgument>>();
            var usedByKey = new List<Tuple<IArgument, IArgument>>();
            foreach (var argument1 in arguments)
            {
                var type = argument1.GetType();
                var collisions = arguments.Where(argument2 =>
                    argument2.NotRecommendedCombination().Any(x => x == type));
                foreach (var argument2 in collisions)
                {
                    if (!usedByKey.Any(z => z.Item1 == argument1 && z.Item2 == argument2))
                    {
                        result.Add(new KeyValuePair<IArgument, IArgument>(argument1, argument2));
                        usedByKey.Add(new Tuple<IArgument, IArgument>(argument1, argument2));
                        usedByKey.Add(new Tuple<IArgument, IArgument>(argument2, argument1));
                    }
                }
            }
            return result;
        }
    }
}
