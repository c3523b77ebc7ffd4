/*
 * Exception for a module that fails to load, with the standard message, inner-exception and
 * serialization constructors. Its Nested constant holds the message text for a second failure that
 * follows the first.
 */
using System;

namespace lo
{
    [Serializable]
    internal class ModuleLoadException : Exception
    {
        public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

        /// <summary>
        /// Serialization uses this constructor to rebuild the exception from stored data.
        /// </summary>
        protected ModuleLoadException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        public ModuleLoadException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }

        public ModuleLoadException(string message)
            : base(message)
        {
        }
    }
}
