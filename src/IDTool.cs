/// <summary>
/// Model ids are type * 100 + level: 230 is type 2, level 30.
/// </summary>
public static class IDTool
{
    public static int GetModelType(int modelId)
    {
        return modelId / 100;
    }

    public static int GetModelLevel(int modelId)
    {
        return modelId % 100;
    }
}
