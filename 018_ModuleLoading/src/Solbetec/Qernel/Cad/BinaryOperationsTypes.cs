/*
 * Names four set operations as an enum with fixed numeric values.
 */
using System.Runtime.CompilerServices;

namespace Solbetec.Qernel.Cad
{
    public enum BinaryOperationsTypes
    {
	Intersection =0,
	Difference =1,
	ExclusiveOr =2,
	Union =3
    }
}
