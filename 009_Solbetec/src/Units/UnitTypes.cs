namespace Solbetec.Units
{
    /// <summary>
    /// Enumeration that defines the unit measurements provided by
    /// the <see cref="UnitMeasures"/>.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum UnitTypes 
    {
        /// <summary>
        /// Meter, defined as: M.
        /// </summary>
        Meter = 1,
        /// <summary>
        /// International foot, defined as: IFT.
        /// </summary>
        InternationalFoot,
        /// <summary>
        /// International yard, defined as: IYD.
        /// </summary>
        InternationalYard,
        /// <summary>
        ///  US Survey foot, defined as: US FT.
        /// </summary>
        USSurveyFoot,
        /// <summary>
        /// Link, defined as: LK.
        /// </summary>
        Link,
        /// <summary>
        /// Fathom, defined as: FH.
        /// </summary>
        Fathom,
        /// <summary>
        /// Rod, defined as: RD.
        /// </summary>
        Rod,
        /// <summary>
        /// Chain, defined as: CH.
        /// </summary>
        Chain,
        /// <summary>
        /// Furlong.
        /// </summary>
        Furlong,
        /// <summary>
        /// Cable, defined as: cable.
        /// </summary>
        Cable,
        /// <summary>
        /// International mile, defined as: IM.
        /// </summary>
        InternationalMile,
        /// <summary>
        /// Imperial nautical mile, defined as: ph.
        /// </summary>
        ImperialMile,
        /// <summary>
        /// International or "true" nautical mile, defined as: n.mi.
        /// </summary>
        NauticalMile,
        /// <summary>
        /// Takes the value 14, one past NauticalMile, because numbering starts at Meter = 1. Adding
        /// a member above it shifts that number, so stored or compared numeric values would change.
        /// A default UnitTypes is 0, which matches no member.
        /// </summary>
        UserDefined,
    }
}
