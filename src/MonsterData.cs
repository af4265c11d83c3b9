/// <summary>
/// Obstacle and monster numbers, by the item id given in the layout.
/// </summary>
public class MonsterData : SingletonBase<MonsterData>
{
    private readonly DataTable table = new DataTable("MonsterData");

    public int GetHurt(int id)
    {
        return table.GetInt(id, "Hurt");
    }

    public int GetAddMp(int id)
    {
        return table.GetInt(id, "AddMp");
    }

    // Damage of each flying cutter an AiLei monster throws.
    public int GetCutterHurt(int id)
    {
        return table.GetInt(id, "CutterHurt");
    }
}
