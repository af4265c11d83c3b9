/// <summary>
/// The WuJin random-box skills (rows 1..GetDataRow()).
/// </summary>
public class RandomBoxData : SingletonBase<RandomBoxData>
{
    private readonly DataTable table = new DataTable("RandomBoxData");

    public int GetDataRow()
    {
        return table.RowCount;
    }

    public string GetDesc(int id)
    {
        return table.GetString(id, "Desc");
    }

    // Percent of damage taken away.
    public int GetHurtReduce(int id)
    {
        return table.GetInt(id, "HurtReduce");
    }

    // 1: silver change props become coin change props.
    public int GetSliverToCoin(int id)
    {
        return table.GetInt(id, "SliverToCoin");
    }

    // Seconds added to the magnet button's magnet.
    public int GetMagnetDelay(int id)
    {
        return table.GetInt(id, "MagnetDelay");
    }

    public int GetAddHP(int id)
    {
        return table.GetInt(id, "AddHP");
    }

    // 1: the run starts with a one-time shield.
    public int GetUseShield(int id)
    {
        return table.GetInt(id, "UseShield");
    }

    // 1: the run starts with a magnet.
    public int GetUseMagnet(int id)
    {
        return table.GetInt(id, "UseMagnet");
    }

    // HP a blood prop gives.
    public int GetBloodAdd(int id)
    {
        return table.GetInt(id, "BloodAdd");
    }

    // Percent added to the score bonus.
    public int GetScoreAdd(int id)
    {
        return table.GetInt(id, "ScoreAdd");
    }

    // Above 0: coins count one more time.
    public int GetMultiCoin(int id)
    {
        return table.GetInt(id, "MultiCoin");
    }
}
