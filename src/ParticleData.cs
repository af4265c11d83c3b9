/// <summary>
/// ParticlePool prefab names of each model type's attack and shield effects.
/// </summary>
public class ParticleData : SingletonBase<ParticleData>
{
    private readonly DataTable table = new DataTable("ParticleData");

    public string GetAttack1(int modelType)
    {
        return table.GetString(modelType, "Attack1");
    }

    public string GetAttack2(int modelType)
    {
        return table.GetString(modelType, "Attack2");
    }

    public string GetAttack3(int modelType)
    {
        return table.GetString(modelType, "Attack3");
    }

    public string GetShield(int modelType)
    {
        return table.GetString(modelType, "Shield");
    }
}
