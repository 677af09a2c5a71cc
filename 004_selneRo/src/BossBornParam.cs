/// <summary>
/// When a boss will appear.
/// </summary>
public class BossBornParam
{
    public int bossId;
    public int bornTime;
}
