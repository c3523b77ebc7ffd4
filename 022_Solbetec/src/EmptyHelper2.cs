/*
 * Declares a public class with no members or state.
 */
using Solbetec.Qernel;

public class EmptyHelper2
{
}
