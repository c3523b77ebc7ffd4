/*
 * Declares a serializable exception for a module that failed to load. It has constructors for a
 * message, for a message with an inner exception, and for deserialization.
 */
namespace aux {
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Serializable together with the protected SerializationInfo constructor lets the exception be
    /// rebuilt when it is deserialized.
    /// </summary>
    [Serializable]
    internal class ModuleLoadException : Exception
    {
        // Fields
        public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

        // Methods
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
