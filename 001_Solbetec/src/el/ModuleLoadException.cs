using System;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Runtime.Serialization;

namespace el
{
    /// <summary>
    /// Serializable exception. The protected constructor lets it be rebuilt from serialized data.
    /// </summary>
    [Serializable]
    internal class ModuleLoadException : Exception
    {
        /// <summary>
        /// When concatenated with Message, gives a standardized string to mark that a nested exception will follow.
        /// </summary>
        public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

        protected ModuleLoadException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public ModuleLoadException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public ModuleLoadException(string message) : base(message)
        {
        }
    }
}
