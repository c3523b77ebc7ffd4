/*
 * Obsolete four-value option enum with default values zero to three.
 */
using System;

[Obsolete()]
public enum LegacyOption
{
	Option1,
	Option2,
	Option3,
	Option4
}
