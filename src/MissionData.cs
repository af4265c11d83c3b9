/// <summary>
/// Looks up missions by id in the MissionData table; the Type column's text is parsed as a
/// MissionType member name, so it must match one exactly.
/// </summary>
public class MissionData : SingletonBase<MissionData>
{
    private readonly DataTable table = new DataTable("MissionData");

    public MissionType GetMissionType(int missionId)
    {
        return (MissionType)System.Enum.Parse(typeof(MissionType), table.GetString(missionId, "Type"));
    }

    public string GetIcon(int missionId)
    {
        return table.GetString(missionId, "Icon");
    }
}
