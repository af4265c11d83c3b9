/// <summary>
/// The build's pay setup, read from the shipped Data/PlatformSetting file (row 1).
/// </summary>
public class PlatformSetting : SingletonBase<PlatformSetting>
{
    public PayVersionItemType PayVersionType;
    // Label every pay button shows when set (and not "0").
    public string PayButtonText;

    public PlatformSetting()
    {
        DataTable table = new DataTable("PlatformSetting");
        PayVersionType = (PayVersionItemType)System.Enum.Parse(typeof(PayVersionItemType), table.GetString(1, "PayVersionType"));
        PayButtonText = table.GetString(1, "PayButtonText");
    }
}
