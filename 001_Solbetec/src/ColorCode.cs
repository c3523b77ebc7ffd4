/// <summary>The sixteen colour codes that NamedColorMapper names.</summary>
public enum ColorCode
{
    a, b, c, d, e, f, g, h, i, j, k, l, m, n, o, p
}
