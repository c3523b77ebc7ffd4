/// <summary>The twelve Admiralty coefficients, slot 1 to 12.</summary>
public partial class AdmiraltyCoefficients
{
    /// <summary>
    /// Each property reads and writes its own backing field directly, with no check or conversion,
    /// so any double, NaN or infinity included, is kept as given.
    /// </summary>
    public double Coefficient1 { get { return this._coefficient1; } set { this._coefficient1 = value; } }

    public double Coefficient2 { get { return this._coefficient2; } set { this._coefficient2 = value; } }

    public double Coefficient3 { get { return this._coefficient3; } set { this._coefficient3 = value; } }

    public double Coefficient4 { get { return this._coefficient4; } set { this._coefficient4 = value; } }

    public double Coefficient5 { get { return this._coefficient5; } set { this._coefficient5 = value; } }

    /// <summary>
    /// The slots do not depend on each other, so setting one never changes another.
    /// </summary>
    public double Coefficient6 { get { return this._coefficient6; } set { this._coefficient6 = value; } }

    public double Coefficient7 { get { return this._coefficient7; } set { this._coefficient7 = value; } }

    public double Coefficient8 { get { return this._coefficient8; } set { this._coefficient8 = value; } }

    public double Coefficient9 { get { return this._coefficient9; } set { this._coefficient9 = value; } }

    public double Coefficient10 { get { return this._coefficient10; } set { this._coefficient10 = value; } }

    public double Coefficient11 { get { return this._coefficient11; } set { this._coefficient11 = value; } }

    /// <summary>
    /// Slot 12 is the last; there is no indexed access, so a slot number chosen at run time has to
    /// be mapped to its property by the caller.
    /// </summary>
    public double Coefficient12 { get { return this._coefficient12; } set { this._coefficient12 = value; } }
}
