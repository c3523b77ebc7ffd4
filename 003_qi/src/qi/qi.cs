/*
 * Serializable exceptions for a C++ module that fails to load. The second type also carries a
 * later nested exception, keeps it across serialization under the "NestedException" key, and
 * formats the message, the primary exception and the nested exception into one ToString text.
 */
namespace qi
{
    [System.Serializable]
    internal class ModuleLoadException : System.Exception
    {
        public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

        /// <summary>
        /// Deserialization constructor that restores the base Exception fields from the
        /// serialization info.
        /// </summary>
        protected ModuleLoadException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context)
          : base(info, context) { }

        public ModuleLoadException(string message, System.Exception inner)
          : base(message, inner) { }

        public ModuleLoadException(string message)
          : base(message) { }
    }
}

namespace qi
{
    [System.Serializable]
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        /// <summary>
        /// Placeholders: {0} is the runtime type, {1} the message, {2} the primary (inner)
        /// exception and {3} the nested exception.
        /// </summary>
        private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";
        private System.Exception nestedException;

        protected ModuleLoadExceptionHandlerException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context)
          : base(info, context)
        {
            // Reads the entry that GetObjectData writes, so the two key strings must stay
            // identical.
            this.NestedException = (System.Exception) info.GetValue("NestedException", typeof(System.Exception));
        }

        public ModuleLoadExceptionHandlerException(string message, System.Exception inner, System.Exception nested)
          : base(message, inner)
        {
            this.NestedException = nested;
        }

        public System.Exception NestedException
        {
            get => this.nestedException;
            set => this.nestedException = value;
        }

        public override string ToString()
        {
            // A null inner or nested exception becomes an empty string, which leaves that section
            // blank between its start and end markers.
            string str1 = this.InnerException != null ? this.InnerException.ToString() : string.Empty;
            string str2 = this.NestedException != null ? this.NestedException.ToString() : string.Empty;
            // The argument order must match the numbered placeholders in formatString.
            object[] objArray = new object[4]
            {
                (object) this.GetType(),
                (object) (this.Message != null ? this.Message : string.Empty),
                (object) str1,
                (object) str2
            };
            return string.Format(qi.ModuleLoadExceptionHandlerException.formatString, objArray);
        }

        [System.Security.SecurityCritical]
        public override void GetObjectData(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context)
        {
            // The base fields are written first, then the nested exception is added under the key
            // that the deserialization constructor reads.
            base.GetObjectData(info, context);
            info.AddValue("NestedException", (object) this.NestedException, typeof(System.Exception));
        }
    }
}
