/*
 * Turns a flag/value argument array into argument objects. Create checks the array, gathers every
 * non-interface IArgument type from the loaded assemblies, and hands each flag to
 * TypeSupportingFlag. That method returns the type whose FLAG constant matches, which is then
 * built with its parameterless constructor. The values are not read here, and an unmatched flag
 * throws ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MultiOneWorkflow.CommandLineArguments
{
    class CommandLineArgumentsFactory
    {
        public IList<IArgument> Create(string[] args)
        {
            if (args == null)
            {
                throw new ArgumentNullException("args", "Cannot create a list of arguments. Parameter is null.");
            }

            // Items come as flag then value, so an odd count means a flag lacks its value; an
            // empty array passes and yields an empty list.
            if (args.Length % 2 != 0)
            {
                throw new ArgumentException("Argument array must contain an even number of items.", "args");
            }

            Type t = typeof(IArgument);
            IEnumerable<Type> types = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(s => s.GetTypes())
                .Where(p => t.IsAssignableFrom(p) && !p.IsInterface).ToList();

            IList<IArgument> arguments = new List<IArgument>();
            // Only even indices are read as flags: {"/w", "a.xml", "/v", "2"} yields a
            // WorkflowFileArgument then a VerbosityArgument, and a repeated flag yields a second
            // instance.
            for (int i = 0; i < args.Length; i += 2)
            {
                arguments.Add(CreateCommandLineArgument(types, args[i]));
            }
            return arguments;
        }

        private IArgument CreateCommandLineArgument(IEnumerable<Type> types, string argumentFlag)
        {
            Type t = TypeSupportingFlag(types, argumentFlag);
            IArgument t1 = Activator.CreateInstance(t) as IArgument;
            if (t1 == null)
            {
                throw new ArgumentException(string.Format("Cannot create argument class from {0}", argumentFlag));
            }
            return t1;
        }

        private Type TypeSupportingFlag(IEnumerable<Type> types, string flag)
        {
            foreach (Type t in types)
            {
                // Each scanned type is expected to declare a static FLAG string; the first type in
                // scan order whose value equals the flag exactly, case included, wins.
                FieldInfo info = t.GetField("FLAG");
                string result = (string)info.GetValue(null);
                if (result == flag)
                {
                    return t;
                }
            }
            throw new ArgumentException(string.Format("Unsupported argument found: {0}", flag), "flag");
        }
    }
}
