/*
 * Serializable exception for a C++ module that fails to load, with constructors for a message, a
 * message plus inner exception, and deserialization.
 */
namespace ModuleLoading
{
    using System;
    using System.Runtime.Serialization;
    using System.Security;

    [Serializable]
    internal class ModuleLoadException : Exception
    {
        /// <summary>
        /// Message text for a second failure raised after the primary one.
        /// </summary>
        public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

        protected ModuleLoadException(SerializationInfo INfo, StreamingContext streamingContext) : base(INfo, streamingContext)
        {
        }

        public ModuleLoadException(string message, Exception inner) : base(message, inner)
        {
        }

        public ModuleLoadException(string message) : base(message)
        {
        }
    }
}
