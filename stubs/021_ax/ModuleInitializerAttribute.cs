// Stand-in for the .NET attribute that marks a module initializer (not in net48; the C# compiler
// and Mono honour it by name), so that the mixed module's load runs when the assembly loads, as
// the C++ module constructor does.
namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
