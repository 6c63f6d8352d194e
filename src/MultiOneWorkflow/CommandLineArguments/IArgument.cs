/*
 * Contract for a command-line argument that names the argument types it should not be combined
 * with.
 */
using System;
using System.Collections.Generic;

namespace MultiOneWorkflow.CommandLineArguments
{
	public interface IArgument : IArgumentBase
	{
		IEnumerable<Type> NotRecommendedCombination();
	}
}
