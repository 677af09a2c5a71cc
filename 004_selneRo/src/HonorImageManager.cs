/*
 * Lazily loads and caches honor medal and star textures from res/Image/Honor through one shared
 * instance. Each getter checks its own dictionary, loads by name on a miss and caches only
 * non-null results, so a failed load is tried again on the next call. The overloads that take a
 * rank type pick the cache by that type. All getters load from one folder, so the same name can
 * end up held in several dictionaries. Dispose only empties the caches and leaves the instance in
 * place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using cybeZo;

public class HonorImageManager : IDisposable
{
    private Dictionary<string, Texture2D> mDicHonorMedelTexture = new Dictionary<string, Texture2D>();
    private Dictionary<string, Texture2D> mDicGodMedelTexture = new Dictionary<string, Texture2D>();
    private Dictionary<string, Texture2D> mDicLadderMedelTexture = new Dictionary<string, Texture2D>();
    private Dictionary<string, Texture2D> mDicHonorStarTexture = new Dictionary<string, Texture2D>();
    private Dictionary<string, Texture2D> mDicGodStarTexture = new Dictionary<string, Texture2D>();
    private Dictionary<string, Texture2D> mDicLadderStarTexture = new Dictionary<string, Texture2D>();
    private Dictionary<string, Texture2D> mMedalDic = new Dictionary<string, Texture2D>();
    private Dictionary<string, Texture2D> mStarDic = new Dictionary<string, Texture2D>();

    public string ladderLegendMedal = "LadderMedal_max";

    private static HonorImageManager _instance;
    /// <summary>
    /// Created on first access and kept for the rest of the run. Dispose does not clear it, so
    /// later calls reuse the same instance with emptied caches.
    /// </summary>
    public static HonorImageManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new HonorImageManager();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Routes by rank type. PT_Honor_Gift shares the ladder medal cache with PT_Ladder, and any
    /// other type returns null.
    /// </summary>
    public Texture2D GetMedelTexture(string name, PlayerRankTypeDefine type)
    {
        if (type == PlayerRankTypeDefine.PT_Honor)
        {
            return GetHonorMedelTexture(name);
        }
        else if (type == PlayerRankTypeDefine.PT_God)
        {
            return GetGodMedelTexture(name);
        }
        else if (type == PlayerRankTypeDefine.PT_Ladder)
        {
            return GetLadderMedelTexture(name);
        }
        else if (type == PlayerRankTypeDefine.PT_Honor_Gift)
        {
            return GetLadderMedelTexture(name);
        }
        return null;
    }

    /// <summary>
    /// Unlike the medal lookup, this has no branch for PT_Honor_Gift, so that type gets null here.
    /// </summary>
    public Texture2D GetStarTexture(string name, PlayerRankTypeDefine type)
    {
        if (type == PlayerRankTypeDefine.PT_Honor)
        {
            return GetHonorStarTexture(name);
        }
        else if (type == PlayerRankTypeDefine.PT_God)
        {
            return GetGodStarTexture(name);
        }
        else if (type == PlayerRankTypeDefine.PT_Ladder)
        {
            return GetLadderStarTexture(name);
        }
        return null;
    }

    /// <summary>
    /// A medal lookup that ignores rank type and has its own cache. An empty name returns null
    /// without loading, while a null name reaches ContainsKey, which throws ArgumentNullException.
    /// </summary>
    public Texture2D GetMedalTexture(string name)
    {
        if (name == string.Empty)
        {
            return null;
        }
        if (mMedalDic.ContainsKey(name))
        {
            return mMedalDic[name];
        }
        // The path is the folder plus the bare name, e.g. "LadderMedal_max" loads
        // res/Image/Honor/LadderMedal_max.
        Texture2D texture = (Texture2D)FS.Load("res/Image/Honor/" + name, typeof(Texture2D));
        if (texture == null)
        {
            // Nulls are not cached, so a missing texture goes back to FS.Load on every call.
            return null;
        }
        mMedalDic.Add(name, texture);
        return texture;
    }

    /// <summary>
    /// Mirrors GetMedalTexture but uses the star cache. Both read the same folder, so a name loaded
    /// through both is held twice.
    /// </summary>
    public Texture2D GetStarTexture(string name)
    {
        if (name == string.Empty)
        {
            return null;
        }
        if (mStarDic.ContainsKey(name))
        {
            return mStarDic[name];
        }
        Texture2D texture = (Texture2D)FS.Load("res/Image/Honor/" + name, typeof(Texture2D));
        if (texture == null)
        {
            return null;
        }
        mStarDic.Add(name, texture);
        return texture;
    }

    /// <summary>
    /// Unlike the star getters, the medal getters by type do not reject an empty name; it is passed
    /// straight to FS.Load.
    /// </summary>
    public Texture2D GetHonorMedelTexture(string name)
    {
        if (mDicHonorMedelTexture.ContainsKey(name))
        {
            return mDicHonorMedelTexture[name];
        }

        Texture2D texture = (Texture2D)FS.Load("res/Image/Honor/" + name, typeof(Texture2D));
        if (texture == null)
        {
            return null;
        }
        mDicHonorMedelTexture.Add(name, texture);
        return texture;
    }

    public Texture2D GetGodMedelTexture(string name)
    {
        if (mDicGodMedelTexture.ContainsKey(name))
        {
            return mDicGodMedelTexture[name];
        }

        Texture2D texture = (Texture2D)FS.Load("res/Image/Honor/" + name, typeof(Texture2D));
       
        if (texture == null)
        {
            return null;
        }
        mDicGodMedelTexture.Add(name, texture);
        return texture;
    }

    /// <summary>
    /// Private, and reached only through GetMedelTexture for PT_Ladder and PT_Honor_Gift.
    /// </summary>
    private Texture2D GetLadderMedelTexture(string name)
    {
        if (mDicLadderMedelTexture.ContainsKey(name))
        {
            return mDicLadderMedelTexture[name];
        }

        Texture2D texture = (Texture2D)FS.Load("res/Image/Honor/" + name, typeof(Texture2D));
        if (texture == null)
        {
            return null;
        }
        mDicLadderMedelTexture.Add(name, texture);
        return texture;
    }

    public Texture2D GetHonorStarTexture(string name)
    {
        if (name == string.Empty)
        {
            return null;
        }
        if (mDicHonorStarTexture.ContainsKey(name))
        {
            return mDicHonorStarTexture[name];
        }
        Texture2D texture = (Texture2D)FS.Load("res/Image/Honor/" + name, typeof(Texture2D));
        if (texture == null)
        {
            return null;
        }
        mDicHonorStarTexture.Add(name, texture);
        return texture;
    }

    public Texture2D GetGodStarTexture(string name)
    {
        if (name == string.Empty)
        {
            return null;
        }
        if (mDicGodStarTexture.ContainsKey(name))
        {
            return mDicGodStarTexture[name];
        }
        Texture2D texture = (Texture2D)FS.Load("res/Image/Honor/" + name, typeof(Texture2D));
        if (texture == null)
        {
            return null;
        }
        mDicGodStarTexture.Add(name, texture);
        return texture;
    }

    /// <summary>
    /// Private, and reached only through GetStarTexture for PT_Ladder.
    /// </summary>
    private Texture2D GetLadderStarTexture(string name)
    {
        if (name == string.Empty)
        {
            return null;
        }
        if (mDicLadderStarTexture.ContainsKey(name))
        {
            return mDicLadderStarTexture[name];
        }

        Texture2D texture = (Texture2D)FS.Load("res/Image/Honor/" + name, typeof(Texture2D));
        if (texture == null)
        {
            return null;
        }
        mDicLadderStarTexture.Add(name, texture);
        return texture;
    }

    #region IDisposable 成员

    /// <summary>
    /// Drops the cached references only. The textures themselves are not destroyed here, and the
    /// singleton stays usable with empty caches.
    /// </summary>
    public void Dispose()
    {
        mDicHonorMedelTexture.Clear();
        mDicHonorStarTexture.Clear();
        mDicGodMedelTexture.Clear();
        mDicGodStarTexture.Clear();
        mDicLadderMedelTexture.Clear();
        mDicLadderStarTexture.Clear();

        mMedalDic.Clear();
        mStarDic.Clear();
    }

    #endregion
}
