/*
 * Base for the command-line argument classes: each subclass passes its flag constant up, and it is
 * exposed only through the explicit IArgumentBase.Flag implementation.
 */
namespace MultiOneWorkflow.CommandLineArguments
{
    abstract class ArgumentBaseClass : IArgumentBase
    {
        private readonly string _flag;

        protected ArgumentBaseClass(string flag)
        {
            _flag = flag;
        }

        string IArgumentBase.Flag
        {
            get
            {
                return _flag;
            }
        }
    }
}
