/*
 * Caches inscription textures obtained from cybeZo.FS.Load under three keys: the inscription name,
 * a frame name built from a name's first character and a two-digit level, and the inscription
 * colour enum for background images. Each getter checks its dictionary first and loads only on a
 * miss. It stores only non-null results, so a failed load is tried again on every call. One shared
 * instance is reached through Instance. Dispose clears the shared reference and the name and frame
 * caches, and the next Instance access builds a fresh manager.
 */
using System.Collections.Generic;
using UnityEngine;
using PropSubClass_Inscription = selneRo.Project.Assets.Scripts.Prop.GameProp.PropSubClass_Inscription;

public class InscriptionImageManager : System.IDisposable
{
    private Dictionary<string, Texture2D> mDicInscriptionImg = new Dictionary<string, Texture2D>();
    private Dictionary<string, Texture2D> mDicInscriptionFrameImg = new Dictionary<string, Texture2D>();
    private Dictionary<PropSubClass_Inscription, Texture2D> mDicinscriptionBgimage = new Dictionary<PropSubClass_Inscription, Texture2D>();

    public InscriptionImageManager()
    {

    }

    //-----------------------------------------------------------
    static private InscriptionImageManager _instance= new InscriptionImageManager();
    public Texture2D GetInscriptionTexture(string name)
    {
        if (mDicInscriptionImg.ContainsKey(name))
        {
            return mDicInscriptionImg[name];
        }

        // The result is cast with as, so anything that is not a Texture2D becomes null and is
        // returned without being cached.
        Texture2D texture = cybeZo.FS.Load("res/Image/Inscription/" + name, typeof(Texture2D)) as Texture2D;
        if (texture == null)
        {
            
            return null;
        }

        mDicInscriptionImg.Add(name, texture);
        return texture;
    }
    public Texture2D GetInscriptionBgTexture(PropSubClass_Inscription inscriptionType)
    {
        if (mDicinscriptionBgimage.ContainsKey(inscriptionType))
        {
            return mDicinscriptionBgimage[inscriptionType];
        }

        string textureName = GetBgTextureName(inscriptionType);

        Texture2D texture = cybeZo.FS.Load("res/Image/StoreBottom/" + textureName, typeof(Texture2D)) as Texture2D;
        if (texture == null)
        {

            return null;
        }

        mDicinscriptionBgimage.Add(inscriptionType, texture);
        return texture;
    }
    private string GetBgTextureName(PropSubClass_Inscription InscriptionType)
    {
        string textureName = string.Empty;
        switch (InscriptionType)
        {
            case PropSubClass_Inscription.Blue: {
                    textureName = "Ins_Blue";
                } break;
            case PropSubClass_Inscription.Green: {
                    textureName = "Ins_Green";
                } break;
            case PropSubClass_Inscription.Pink: {
                    textureName = "Ins_Pink";
                } break;
            case PropSubClass_Inscription.Red: {
                    textureName = "Ins_Red";
                } break;
            // Any other enum value keeps string.Empty as the name.
            default: break;
        }

        return textureName;
    }
    public Texture2D GetInscriptionFrameTexture(string name,int level)
    {
        // The frame key is the first character of name, then the level padded to two digits, then
        // "_Frame". For example, name "Fire" with level 3 gives "F03_Frame", and level 12 gives
        // "F12_Frame". An empty name makes Substring throw.
        string type = string.Format("{0}", name.Substring(0, 1));
        string strlevel = level.ToString("D2");
        string texturename = string.Format("{0}{1}{2}", type, strlevel, "_Frame");
        if (mDicInscriptionFrameImg.ContainsKey(texturename))
        {
            return  mDicInscriptionFrameImg[texturename];
        }

        Texture2D texture = cybeZo.FS.Load("res/Image/Inscription/" + texturename, typeof(Texture2D)) as Texture2D;
        if (texture == null)
        {

            return null;
        }

        mDicInscriptionFrameImg.Add(texturename, texture);
        return texture;
    }
    //获得单实例
    public static InscriptionImageManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new InscriptionImageManager();
            }
            return _instance;
        }
    }
    public void Dispose()
    {
        // Clearing the static reference makes the next Instance access construct a new manager,
        // separate from this one.
        _instance = null;
        mDicInscriptionImg.Clear();
        mDicInscriptionFrameImg.Clear();
    }


}
