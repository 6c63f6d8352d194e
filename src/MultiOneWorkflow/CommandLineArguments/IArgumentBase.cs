/*
 * Base contract exposing the flag text that identifies a command-line argument.
 */
namespace MultiOneWorkflow.CommandLineArguments
{
	public interface IArgumentBase
	{
        string Flag { get; }
	}
}
