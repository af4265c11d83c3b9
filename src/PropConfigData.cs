/// <summary>
/// Durations of timed props, by the item id given in the layout.
/// </summary>
public class PropConfigData : SingletonBase<PropConfigData>
{
    private readonly DataTable table = new DataTable("PropConfigData");

    public float GetTime(int id)
    {
        return table.GetFloat(id, "Time");
    }
}
