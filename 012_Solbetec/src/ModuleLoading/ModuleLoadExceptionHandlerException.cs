/*
 * Extends the module-load exception to carry two failures: the primary one as InnerException and a
 * nested one in its own property. The nested exception survives serialization under the key
 * NestedException, and ToString lays both out in marked blocks.
 */
namespace ModuleLoading
{
    using System;
    using System.Runtime.Serialization;
    using System.Security;

    [Serializable]
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        /// <summary>
        /// Slots 0 to 3 hold the type, the message, the primary exception text and the nested
        /// exception text.
        /// </summary>
        private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";
        private Exception _NestedException;

        protected ModuleLoadExceptionHandlerException(SerializationInfo INfo, StreamingContext streamingContext) : base(INfo, streamingContext)
        {
            // Restores the nested exception from the same key that GetObjectData writes, so the
            // two key strings must stay identical.
            this.NestedException = (Exception)INfo.GetValue("NestedException", typeof(Exception));
        }

        public ModuleLoadExceptionHandlerException(string message, Exception primaryException, Exception nestedException) : base(message, primaryException)
        {
            this.NestedException = nestedException;
        }

        public Exception NestedException
        {
            get
            {
                return this._NestedException;
            }
            set
            {
                this._NestedException = value;
            }
        }

        public override string ToString()
        {
            // Each null piece becomes an empty string, so a missing message or exception leaves
            // its block empty instead of failing.
            object[] args = new object[4];
            args[0] = base.GetType();
            args[1] = (base.Message != null) ? base.Message : string.Empty;
            args[2] = (base.InnerException != null) ? base.InnerException.ToString() : string.Empty;
            args[3] = (this.NestedException != null) ? this.NestedException.ToString() : string.Empty;
            return string.Format("\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n", args);
        }

        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Base data is written first so the standard exception fields are stored alongside the
            // extra entry.
            base.GetObjectData(info, context);
            info.AddValue("NestedException", this.NestedException, typeof(Exception));
        }
    }
}
