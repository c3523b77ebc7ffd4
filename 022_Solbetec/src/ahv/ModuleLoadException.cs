/*
 * Defines serializable exception types for a module load failure. The second type also carries a
 * nested exception that was raised while the first was being handled.
 * ModuleLoadExceptionHandlerException stores that nested exception in a field, saves and restores
 * it through serialization under one key, and formats all three parts in ToString.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;

namespace ahv
{
    [Serializable]
    internal class ModuleLoadException : Exception
    {
        public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

        protected ModuleLoadException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public ModuleLoadException(string message, Exception inner) : base(message, inner)
        {
        }

        public ModuleLoadException(string message) : base(message)
        {
        }
    }

    [Serializable]
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        /// <summary>
        /// ToString repeats this text as its own literal, so editing only this constant leaves the
        /// output unchanged.
        /// </summary>
        private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

        private Exception m_nestedException;

        protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // This key must match the one written in GetObjectData, or GetValue throws for the
            // missing entry during deserialization.
            m_nestedException = (Exception)info.GetValue("NestedException", typeof(Exception));
        }

        public ModuleLoadExceptionHandlerException(string message, Exception inner, Exception nested) : base(message, inner)
        {
            m_nestedException = nested;
        }

        public Exception NestedException { get { return m_nestedException; } set { m_nestedException = value; } }

        public override string ToString()
        {
            // Null parts become empty strings, so the format always receives four non-null
            // arguments: the type, the message, the primary exception text and the nested
            // exception text.
            string text = ((InnerException == null) ? string.Empty : InnerException.ToString());

            return string.Format("\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n", new object[]
            {
                GetType(),
                Message ?? string.Empty,
                text ?? string.Empty,
                ((m_nestedException == null) ? string.Empty : m_nestedException.ToString()) ?? string.Empty
            });
        }

        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base call stores the standard exception fields before the nested exception is
            // added.
            base.GetObjectData(info, context);
            info.AddValue("NestedException", m_nestedException, typeof(Exception));
        }
    }
}
