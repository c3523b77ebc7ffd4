/// <summary>
/// A mutable pair of amplitude and phase, stored per constituent by HarmonicDictionary.
/// </summary>
public struct AmplitudePhase
{
    public double Amplitude;
    public double Phase;

    public AmplitudePhase(double amplitude, double phase)
    {
        this.Amplitude = amplitude;
        this.Phase = phase;
    }
}
