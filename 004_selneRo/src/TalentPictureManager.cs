using System;
using System.Collections.Generic;
using UnityEngine;
using cybeZo;

/// <summary>
/// Talent icons by talent id, loaded from res/Image/Talent/ and kept until Dispose (when the
/// talent screen or the hall goes).
/// </summary>
public class TalentPictureManager : IDisposable
{
    private const string TALENT_ICON_PATH = "res/Image/Talent/";

    private Dictionary<int, Texture2D> mDicTalentIcon = new Dictionary<int, Texture2D>();

    private static TalentPictureManager _instance;
    public static TalentPictureManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TalentPictureManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The talent's icon, or null when it has none; a missing icon is looked for again next time.
    /// </summary>
    public Texture2D GetTalentIconPicture(int talentId)
    {
        Texture2D texture;
        if (mDicTalentIcon.TryGetValue(talentId, out texture))
        {
            return texture;
        }
        texture = FS.Load(TALENT_ICON_PATH + talentId, typeof(Texture2D)) as Texture2D;
        if (texture != null)
        {
            mDicTalentIcon.Add(talentId, texture);
        }
        return texture;
    }

    public void Dispose()
    {
        mDicTalentIcon.Clear();
    }
}
