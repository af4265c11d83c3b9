/// <summary>
/// The colour-egg card activity.
/// </summary>
public class ExchangeActivityData : SingletonBase<ExchangeActivityData>
{
    private readonly DataTable table = new DataTable("ExchangeActivityData");

    public bool GetActivityEnable()
    {
        return table.GetBool(1, "Enable");
    }

    // Chance (0..1) that a colour egg shows.
    public float GetProbability()
    {
        return table.GetFloat(1, "Probability");
    }
}
