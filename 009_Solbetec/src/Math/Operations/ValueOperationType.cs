/*
 * Value operations: copy, add, subtract, multiply, divide, maximum and minimum, with Copy as zero.
 */
using System;
using System.Reflection;

namespace Solbetec.Math.Operations
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum ValueOperationType
    {
        Copy,
        Add,
        Subtract,
        Multiply,
        Divide,
        Maximum,
        Minimum
    }
}
