/*
 * Shows an honour rank title sprite whose sprite name comes from the image entry of a numeric icon
 * id. ShowHonorLevel parses the icon id first, because setting ZoneLevel redraws at once with the
 * stored id; Level only stores its value.
 */
using selneRo.DataManager.HonorData;
using cybeZo;
using UnityEngine;

public class HonorLevel : MonoBehaviour
{
    private bool _bInit;
    private UISprite _spHonorTitle;

    private int iZoneLevel = -1;
    private int iIconID = -1;
    private int iLevel = -1;

    public int ZoneLevel
    {
        set
        {
            iZoneLevel = value;
            _SetHonorInfo(iIconID);
        }
    }

    public int Level
    {
        set
        {
            if (iLevel != value)
            {
                iLevel = value;
            }
        }
    }

    public void ShowHonorLevel(int level, int zoneLevel, string IconId)
    {
        // TryParse writes 0 when the text is not a number, so an unparsable id redraws with id 0.
        int.TryParse(IconId, out iIconID);
        this.ZoneLevel = zoneLevel;
        this.Level = level;
    }

    private void Awake()
    {
        // A ShowHonorLevel call that comes before Awake finds no sprite and draws nothing.
        if (!_bInit)
        {
            _Init();
        }
    }

    private void _Init()
    {
        _InitComponent();
        _bInit = true;
    }

    private void _InitComponent()
    {
        var trans = transform;

        _spHonorTitle = trans.Find("HonorTitle").GetComponent<UISprite>();
    }

    private void _SetHonorInfo(int IconId)
    {
        if (_spHonorTitle != null)
        {
            HonorImageData data = null;
            // On a failed lookup the sprite keeps its previous name but is still marked changed.
            if (TSingleton<HonorDataImageManager>.GetInstance().GetImageDateByID(IconId, ref data))
            {
                _spHonorTitle.spriteName = data.RankDesc; 
            }

            _spHonorTitle.MarkAsChanged();
        }
    }

}
