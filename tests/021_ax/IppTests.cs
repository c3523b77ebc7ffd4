/*
 * Checks the visible behavior of IppException and its loader module from the p021 assembly: the
 * status text added to Message, the two codes written by GetObjectData, the LoaderCodes.Severity
 * values, and the static init and exit state of the internal Module1 type. Module1 is reached only
 * by reflection on non-public static methods, so that test depends on those method names.
 */
extern alias p021;
using System;
using System.Reflection;
using System.Runtime.Serialization;
using Xunit;
using co2 = p021::co2;
using co3 = p021::co3;
using IppException = p021::IppException;
using LoaderCodes = p021::LoaderCodes;

namespace Tests.Ax
{
    public class IppTests
    {
        [Fact]
        public void MessageAddsTheStatusTextByKind()
        {
            // The first cast picks the heading: 3 gives "Error" and 2 gives "Warning". The second
            // cast picks the status text that follows the heading on a new line.
            string error = new IppException((co2)3, (co3)(-8)).Message;
            string warning = new IppException((co2)2, (co3)29).Message;
            Assert.EndsWith(Environment.NewLine + "IPPI Error: Null pointer error ", error);
            Assert.EndsWith(Environment.NewLine + "IPPI Warning: ROI that has no intersection with the source or destination ROI. No operation", warning);
            // Kind 5 adds no text, so its message equals the parameterless one; status -165 with
            // kind 1 still gets a heading but no text after it.
            Assert.Equal(new IppException().Message, new IppException((co2)5, (co3)(-8)).Message);
            Assert.EndsWith("IPPI Error: ", new IppException((co2)1, (co3)(-165)).Message);
        }

        [Fact]
        public void SerializedExceptionKeepsBothCodes()
        {
            var info = new SerializationInfo(typeof(IppException), new FormatterConverter());
            // Each code is stored under its own key, here 1 as "ErrorCode" and -9998 as "IPPI
            // Status".
            new IppException((co2)1, (co3)(-9998)).GetObjectData(info, new StreamingContext());
            Assert.Equal(1, info.GetInt32("ErrorCode"));
            Assert.Equal(-9998, info.GetInt32("IPPI Status"));
        }

        [Fact]
        public void SeverityRunsFromNoneToError()
        {
            Assert.Equal(new[] { 0, 1, 2 }, new[] { (int)LoaderCodes.Severity.None, (int)LoaderCodes.Severity.Warning, (int)LoaderCodes.Severity.Error });
        }

        [Fact]
        public void ModuleLoadsWithTheAssemblyAndUnloadsAtExit()
        {
            Type module = typeof(IppException).Assembly.GetType("Module1");
            Func<string, object> call = name => module.GetMethod(name, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
            // The module already reports itself initialized before any call, so loading the
            // assembly alone sets it up.
            Assert.True((bool)call("IsInitialized"));
            Assert.False((bool)call("IsWaitingForInit"));
            Assert.False((bool)call("CanUnloadNow"));
            // Calling the exit handler directly, with a null sender, tears the module down.
            module.GetMethod("OnProcessExit", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { null, EventArgs.Empty });
            Assert.False((bool)call("IsInitialized"));
            Assert.True((bool)call("CanUnloadNow"));
        }
    }
}
