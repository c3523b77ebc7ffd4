// Stand-in for the Intel IPP image-processing library (IPPI): the types that the part's IPP
// declarations name. No IPP function is called by the part, so none is written.
using System.Runtime.InteropServices;

/// <summary>IPP's status code; negative values are errors, positive ones warnings.</summary>
public enum co3
{
}

/// <summary>An IPP region of interest, passed by value.</summary>
internal struct co4
{
}

/// <summary>An IPP image size, passed by value.</summary>
internal struct co5
{
}

/// <summary>An IPP specification block.</summary>
internal struct co7
{
}

/// <summary>An IPP working buffer.</summary>
internal struct co8
{
}

/// <summary>An IPP working buffer of the 8-bit image calls.</summary>
internal struct cpa
{
}
