/*
 * Obsolete class with only an empty public constructor and no members.
 */
using System;

[Obsolete()]
public class UnusedMarker
{
	public UnusedMarker()
	{
	}
}
