/// <summary>
/// Holds one car's seven upgrade levels, in the order Tuning uses for its int arrays: top speed,
/// acceleration, mass, coin multiplier, brakes, air control and nitro.
/// </summary>
public class TuningStats
{
    public int TopSpeedLevel;
    public int AccelerationLevel;
    public int MassLevel;
    public int CoinMultiplierLevel;
    public int BrakesLevel;
    public int AirControlLevel;
    public int NitroLevel;

    public TuningStats(int topSpeedlvl, int accelerationlvl, int masslvl, int coinMultiplierlvl, int brakeslvl,
        int airControllvl, int nitrolvl)
    {
        TopSpeedLevel = topSpeedlvl;
        AccelerationLevel = accelerationlvl;
        MassLevel = masslvl;
        CoinMultiplierLevel = coinMultiplierlvl;
        BrakesLevel = brakeslvl;
        AirControlLevel = airControllvl;
        NitroLevel = nitrolvl;
    }
}
