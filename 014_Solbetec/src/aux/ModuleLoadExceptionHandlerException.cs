using System;
using System.Runtime.Serialization;
using System.Security;

namespace aux
{
    /// <summary>
    /// Serializable with a matching protected constructor and GetObjectData, so NestedException
    /// travels with the base fields when serialized.
    /// </summary>
    [Serializable]
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Key must match the one written in GetObjectData, or deserialization fails.
            NestedException = (Exception)info.GetValue("NestedException", typeof(Exception));
        }

        /// <summary>
        ///     Ctor
        /// </summary>
        /// <param name="message">The error message</param>
        /// <param name="innerException">The original exception</param>
        /// <param name="nestedException">Additional exception thrown from an EventHandler</param>
        public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException) : base(message, innerException)
        {
            NestedException = nestedException;
        }

        /// <summary>
        ///     Exception caused by event handlers for ModuleLoad exception handlers. If these event handlers throw
        ///     their own exceptions, they cannot be reported as an application report since byt the time the EventArgs
        ///     have been generated we have already completed the unload and left the execution context
        /// </summary>
        public Exception NestedException { get; set; }
        /// <summary>
        /// Layout: type, message, primary (inner) exception text, then nested exception text, each
        /// between markers.
        /// </summary>
        const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";
        public override string ToString()
        {
            // A missing inner or nested exception prints as empty text between its markers.
            string innerExceptionText = (this.InnerException == null) ? string.Empty : this.InnerException.ToString();
            string nestedExceptionText = (this.NestedException == null) ? string.Empty : this.NestedException.ToString();
            return string.Format(formatString, GetType(), Message ?? string.Empty, innerExceptionText ?? string.Empty, nestedExceptionText ?? string.Empty);
        }

        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Base fields go first; the deserializing constructor restores them through base
            // before NestedException.
            base.GetObjectData(info, context);
            info.AddValue("NestedException", this.NestedException, typeof(Exception));
        }
    }
}
