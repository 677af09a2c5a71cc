/*
 * A Unity test panel that renders a share card from typed-in values. Awake sets the language to
 * simplified Chinese, loads the QQShare XML table into mXmlDataDic and hooks ButtonClick to the
 * button. A click parses the three inputs and passes them to Show, which fills the share text
 * items, the current time, the kill count and the hero picture. The text items are read from the
 * XmlDataManager singleton through GetDataListByFunc, not from mXmlDataDic.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;
using System.IO;
using selneRo;
using selneRo.Generic.Assets.Scripts.Utility;
using selneRo.DataManager.Others;
using selneRo.Project.Assets.Scripts.UIDataManager;

public class WechatPanelTest : MonoBehaviour
{
    public UIInput killInput;
    public UIInput heroSkin_idInput;
    public UIInput IDInput;
    public GameObject objButton;

    public UITexture mTexHeroPicture;
    public Transform mTextRoot;

    public UILabel mLbCurTime;
    public UILabel mLbKillNum;
    public GameObject OVcamera;

    private string heroname = string.Empty;

    private string herodesc = string.Empty;

    /// <summary>
    /// Records keyed first by table, then by each record's MainKey; a later record with the same
    /// key replaces the earlier one.
    /// </summary>
    private Dictionary<XmlFileName, Dictionary<int, XmlData>> mXmlDataDic = new Dictionary<XmlFileName, Dictionary<int, XmlData>>();

    public void Awake()
    {
        //默认使用简体中文
        cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.LanguageManager>.GetInstance().setCurLanguageType((int)selneRo.Project.Assets.Scripts.DataManager.LanguageManager.LanguageType.Zhongwen);
        _LoadXml(XmlFileName.QQShare);
        UIEventListener.Get(objButton).onClick = ButtonClick;
    }


    private void ButtonClick(GameObject go)
    {
        int killHeroNum;
        // TryParse leaves 0 when the input is empty or not a number, so a blank skin box means the
        // text is looked up by ID and no picture is requested.
        int.TryParse(killInput.value, out killHeroNum);

        int heroSkin_id;
        int.TryParse(heroSkin_idInput.value, out heroSkin_id);

        int id;
        int.TryParse(IDInput.value, out id);
        Show(killHeroNum, heroSkin_id, id);
    }
    
    private void Show(int killHeroNum, int heroSkin_id, int id)
    {
        ShowTextContent(heroSkin_id, id);
        ShowDateTime();
        if (mLbKillNum)
            mLbKillNum.text = killHeroNum.ToString();
        ShowHeroPicture(heroSkin_id);
    }


    private void ShowHeroPicture(int skinId)
    {
        // Skin ids of 0 or below load nothing; the texture arrives in a callback, so the target is
        // checked again there before it is assigned.
        if (skinId > 0)
        {
            HeroPictureManager.Instance.GetHeroSkinPicture(skinId, (tex) =>
            {
                if (mTexHeroPicture)
                {
                    mTexHeroPicture.mainTexture = tex;
                }
            });
        }
    }

    private void ShowTextContent(int skinId, int ID)
    {
        if (null == mTextRoot)
            return;

        // A positive skinId selects rows whose HeroID equals it (skin 5 lists every row with
        // HeroID 5); otherwise rows are matched on ID. Either branch builds a new DragPanelManager
        // over mTextRoot and fills it with "WeChatShareItem" items.
        if (skinId > 0)
        {
            List<WeChatShareData> list = cybeZo.TSingleton<XmlDataManager>.GetInstance().GetDataListByFunc<WeChatShareData>(XmlFileName.QQShare, (data) =>
            {
                return data.HeroID == skinId;
            });
            DragPanelManager dragPanelManager = new DragPanelManager(mTextRoot);
            dragPanelManager.UpdateItems("WeChatShareItem", list);
        }
        else
        {
            List<WeChatShareData> list = cybeZo.TSingleton<XmlDataManager>.GetInstance().GetDataListByFunc<WeChatShareData>(XmlFileName.QQShare, (data) =>
            {
                return data.ID == ID;
            });
            DragPanelManager dragPanelManager = new DragPanelManager(mTextRoot);
            dragPanelManager.UpdateItems("WeChatShareItem", list);
        }
    }

    private void ShowDateTime()
    {
        if (mLbCurTime)
            mLbCurTime.text = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm");
    }

    //改变击杀英雄文字
    private void ShowKillNum(int score)
    {
        mLbKillNum.text = string.Format("{0}", score);
    }

    private bool _LoadXml(XmlFileName fileName)
    {
        string path = fileName.ToString();

        XmlDocument xmlDoc = new XmlDocument();
        string language = "L_CHS";
        // Only the Chinese folder is read: QQShare becomes "L_CHS/QQShare_L_CHS", loaded from
        // "configs/" with the xml extension.
        path = language + "/" + path + "_" + language;
        MemoryStream ms = null;
        ms = AssetFileReader.LoadFile("configs/" + path, "xml");
        XmlReader xr = XmlReader.Create(ms);
        try
        {
            xmlDoc.Load(xr);
            xr.Close();
        }
        catch (System.Exception ex)
        {
            Debug.LogError(string.Format("Error loading {0}:{1}", path, ex));
            return false;
        }
        // Only the first RECORDS element is loaded; if there is none, an error is logged and the
        // method returns false before any rows are read.
        XmlNodeList nodeList = xmlDoc.GetElementsByTagName("RECORDS");
        if (null == nodeList)
        {
            Debug.LogError(path + " failed to find RECORDS node");
            return false;
        }
        else if (nodeList.Count <= 0)
        {
            Debug.LogError(path + " failed to find RECORDS node");
            return false;
        }
        if (!_LoadFromXML(fileName, nodeList[0]))
        {
            return false;
        }

        // LoadingTips also reads a per-channel file named with the ChannelId suffix. Its rows are
        // merged over the base rows, and a missing file is skipped without error.
        if (fileName == XmlFileName.LoadingTips)
        {
            ms = AssetFileReader.LoadFile("configs/" + path + "_" + cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.LanguageManager>.GetInstance().ChannelId, "xml");
            if (ms != null)
            {
                xr = XmlReader.Create(ms);
                try
                {
                    xmlDoc.Load(xr);
                }
                catch (System.Exception ex)
                {
                    Debug.LogError(string.Format("Error loading {0}:{1}", path, ex));
                    return false;
                }
                nodeList = xmlDoc.GetElementsByTagName("RECORDS");
                if (null != nodeList && nodeList.Count > 0)
                {
                    _LoadFromXMLChannel(fileName, nodeList[0]);
                }
            }
        }
        return true;
    }

    //从XML中加载每个对应文件的行数据
    private bool _LoadFromXML(XmlFileName fileName, XmlNode rootNode)
    {
        if (!mXmlDataDic.ContainsKey(fileName))
        {
            mXmlDataDic.Add(fileName, new Dictionary<int, XmlData>());
        }
        // The table is cleared so that a reload keeps no stale rows. The channel loader does not
        // clear, so its rows replace base rows with the same key and add new ones.
        mXmlDataDic[fileName].Clear();
        XmlNodeList nodeList = rootNode.ChildNodes;
        for (int i = 0; i < nodeList.Count; ++i)
        {
            // A row is skipped silently when no record object can be created for the table or the
            // node fails to parse. The method returns true even if every row is skipped.
            XmlData itemData = XmlDataCreator.CreateXmlData(fileName);
            if (null == itemData)
            {
                continue;
            }
            if (!itemData.LoadFromXMLNode(nodeList[i]))
            {
                continue;
            }
            mXmlDataDic[fileName][itemData.MainKey] = itemData;
        }

        return true;
    }

    private bool _LoadFromXMLChannel(XmlFileName fileName, XmlNode rootNode)
    {
        if (!mXmlDataDic.ContainsKey(fileName))
        {
            mXmlDataDic.Add(fileName, new Dictionary<int, XmlData>());
        }
        XmlNodeList nodeList = rootNode.ChildNodes;
        for (int i = 0; i < nodeList.Count; ++i)
        {
            XmlData itemData = XmlDataCreator.CreateXmlData(fileName);
            if (null == itemData)
            {
                continue;
            }
            if (!itemData.LoadFromXMLNode(nodeList[i]))
            {
                continue;
            }

            // Assumes the inner dictionary exists, which the check above guarantees.
            mXmlDataDic[fileName][itemData.MainKey] = itemData;
        }

        return true;
    }
}
