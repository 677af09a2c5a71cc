/*
 * Low-health warning panel that starts audio clip 2005 when shown, stops the loop sound when
 * hidden, and exposes its instance through a static accessor.
 */
using galvaTra.Audio;
using cybeZo;

/// <summary>
/// 警告面板（包括音效）
/// </summary>
public class HPAlertPanel : NGUIBasePanel
{
    private static HPAlertPanel _instance;
    public static HPAlertPanel Instance
    {
        get
        {
            return _instance;
        }
    }
    protected override void Awake()
    {
        base.Awake();
    }
    // Use this for initialization
    void Start()
    {
        // The instance is set only in Start, so Instance is null until then; the panel then hides
        // itself, which also stops any loop sound.
        _instance = this;
        Hide();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public override void Show()
    {
        TSingleton<AudioController>.GetInstance().PlayAudio(2005);
        base.Show();
        return;
    }

    public override bool Hide()
    {
        TSingleton<AudioController>.GetInstance().StopLoopSound();
        base.Hide();
        return true;
    }
}
