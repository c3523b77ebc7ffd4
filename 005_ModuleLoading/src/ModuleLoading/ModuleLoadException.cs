/*
 * Defines two serializable exceptions for module load failures. The base type carries a message
 * and an optional inner exception. The derived type adds a second exception raised while the first
 * was being handled. It stores that exception under the "NestedException" key in GetObjectData,
 * reads it back in its deserialization constructor, and prints both exceptions in separate
 * sections from ToString.
 */
using System;
using System.Runtime.Serialization;
using System.Security;

namespace ModuleLoading
{
    /// <summary>
    /// Raised when the module fails to load.
    /// </summary>
    [Serializable]
    internal class ModuleLoadException : Exception
    {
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

    /// <summary>
    /// Raised when handling a module load failure fails itself.
    /// </summary>
    [Serializable]
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        /// <summary>
        /// {0} is the runtime type, {1} the message, {2} the inner (primary) exception text, and
        /// {3} the nested exception text.
        /// </summary>
        private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

        private Exception nestedException;

        protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // The key must match the one GetObjectData writes; GetValue throws
            // SerializationException if it is absent.
            NestedException = (Exception)info.GetValue("NestedException", typeof(Exception));
        }

        public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nested) : base(message, innerException)
        {
            NestedException = nested;
        }

        public Exception NestedException
        {
            get { return nestedException; }
            set { nestedException = value; }
        }

        public override string ToString()
        {
            // A null exception yields an empty section. For example, with message "x" and both
            // exceptions null, the output has "x" after the type name and nothing between each
            // Start/End pair.
            string primary = InnerException != null ? InnerException.ToString() : string.Empty;
            string nested = NestedException != null ? NestedException.ToString() : string.Empty;
            object[] args = new object[4];
            args[0] = GetType();
            args[1] = Message ?? string.Empty;
            args[2] = primary ?? string.Empty;
            args[3] = nested ?? string.Empty;
            return string.Format(formatString, args);
        }

        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base fields are written first, then the nested exception is added alongside
            // them.
            base.GetObjectData(info, context);
            info.AddValue("NestedException", NestedException, typeof(Exception));
        }
    }
}
