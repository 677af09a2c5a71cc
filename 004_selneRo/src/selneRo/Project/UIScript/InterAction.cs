/*
 * Builds a grid of promotional tiles from a VideoInteraction XML config, and each tile opens its
 * URL in the browser when clicked. Awake loads the item prefab, reads the config into InterAction
 * records and then lays out the tiles. A big entry gets its own prefab instance, and small entries
 * are packed three to an instance. Each tile's VideoInterActionItem loads its picture either from
 * a cached asset bundle or directly. Each Show fades the tiles in one by one in random order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using System.Xml;
using selneRo.Generic.Assets.Scripts.Utility;

using selneRo.Project.UIScript.Observer;

using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.UIScript;
using cybeZo;

using AbMgr;


namespace selneRo.Project.UIScript
{
    public class VideoInterActionItem : MonoBehaviour
    {
        InterAction m_interAction;
        UITexture m_picture;

        void Awake()
        {
            m_picture = this.transform.Find("Texture").GetComponent<UITexture>();
        }

        /// <summary>
        /// The picture path is the shared folder plus the entry's picture name. In bundle or update
        /// mode the folder bundle is loaded and the texture is applied inside the callback.
        /// Otherwise the asset loads with a null bundle. A texture that fails to load leaves the
        /// current one in place.
        /// </summary>
        public void Init(InterAction interAction)
        {
            string path = string.Format("UpdateUITexture/InterActionPanel/" + interAction.picture);

            if (FS.IS_AB || FS.IS_LitUpdate)
            {
                string path2 = string.Format("UpdateUITexture/InterActionPanel");
                AbResMgr.Instance().LoadCacheAb(path2, ab =>
                {
                    if (ab != null)
                    {
                        //判断xml设置有更新模式;如更新模式，默认启用AB
                        var texture2d = (Texture2D)(FS.LoadFromAssetBundle(ab, path));
                        if (texture2d != null)
                        {
                            m_picture.mainTexture = texture2d;
                        }
                    }
                });
            }
            else
            {
                var texture2d = (Texture2D)(FS.LoadFromAssetBundle(null, path));
                if (texture2d != null)
                {
                    m_picture.mainTexture = texture2d;
                }
            }

            m_interAction = interAction;
        }

        /// <summary>
        /// Needs Init to have run first, since it reads the stored record's url.
        /// </summary>
        void OnClick()
        {
            Application.OpenURL(m_interAction.url);
        }
    }
    public class VideoInterActionPanel : NGUIBasePanel
    {
        List<InterAction> m_interAction;

        GameObject m_videoInterAction;
        GameObject m_videoInterActionRoot;
        UITable m_table;
        List<GameObject> interActionGameObject;

        /// <summary>
        /// Counts small entries placed in the current shared instance, cycling 0, 1, 2 and then
        /// back to 0.
        /// </summary>
        int m_count;
        GameObject m_temObj;

        void Awake()
        {
            XDataVideoInterActionPanel m_gameObjectData = this.transform.GetComponent<XDataVideoInterActionPanel>();
            if (m_gameObjectData!= null)
            { 
                m_interAction = new List<InterAction>();
                interActionGameObject = new List<GameObject>();

                m_videoInterActionRoot = m_gameObjectData.VideoInterActionRoot;
                m_table = m_videoInterActionRoot.GetComponent<UITable>();
            }

            m_videoInterAction = FS.LoadUI(UIPrefabManager.UIDefine["InterActiveVideoItem"]);
            // The XML must be read before addInterAction, which builds tiles only from the records
            // that loadXml filled in.
            loadXml();
            addInterAction();
        }

        private void addInterAction()
        {
            foreach (InterAction item in m_interAction)
            {
                // An entry with isBig equal to 1 gets a fresh instance using slot Play_VideoItem3.
                // Small entries fill slots 0, 1 and 2 of m_temObj. For example, small, small, big,
                // small gives instance A slots 0 and 1, then instance B slot 3, and the last small
                // goes into A's slot 2 because m_temObj still points at A.
                if (item.isBig == 1)
                {
                    GameObject m_bigObj = NGUITools.AddChild(m_videoInterActionRoot, m_videoInterAction);
                    GameObject m_temGameObject = m_bigObj.transform.Find("Play_VideoItem3").gameObject;
                    interActionGameObject.Add(m_temGameObject);
                    m_temGameObject.SetActive(true);
                    m_bigObj.transform.Find("Play_VideoItem3").GetComponent<VideoInterActionItem>().Init(item);
                }
                else
                {
                    if (m_count != 3)
                    {
                        if (m_count == 0)
                        {
                            m_temObj = NGUITools.AddChild(m_videoInterActionRoot, m_videoInterAction);
                            GameObject m_temGameObject = m_temObj.transform.Find("Play_VideoItem0").gameObject;
                            interActionGameObject.Add(m_temGameObject);
                            m_temGameObject.SetActive(true);
                            m_temObj.transform.Find("Play_VideoItem0").GetComponent<VideoInterActionItem>().Init(item);
                        }
                        else if (m_count == 1)
                        {
                            // Slots 1 and 2 reuse the prefab slot 0 created, which is m_temObj.
                            GameObject m_temGameObject = m_temObj.transform.Find("Play_VideoItem1").gameObject;
                            interActionGameObject.Add(m_temGameObject);
                            m_temGameObject.SetActive(true);
                            m_temObj.transform.Find("Play_VideoItem1").GetComponent<VideoInterActionItem>().Init(item);
                        }
                        else
                        {
                            GameObject m_temGameObject = m_temObj.transform.Find("Play_VideoItem2").gameObject;
                            interActionGameObject.Add(m_temGameObject);
                            m_temGameObject.SetActive(true);
                            m_temObj.transform.Find("Play_VideoItem2").GetComponent<VideoInterActionItem>().Init(item);
                        }
                        m_count++;
                        if (m_count == 3)
                        {
                            m_count = 0;
                        }
                    }
                }
            }
            // Asks the table to lay out again once all tiles are added.
            m_table.repositionNow = true;
        }

        private void loadXml()
        {
            XmlNodeList videoList = AssetFileReader.LoadConfigXmlNodeList("configs/VideoInteraction", "xml");
            if (videoList == null)
                return;
            // Only the first returned node is treated as the root, and its children are the
            // entries.
            loadFromXml(videoList[0]);
        }

        private void loadFromXml(XmlNode rootNode)
        {
            XmlNodeList XmlNodeList = rootNode.ChildNodes;
            for (int i = 0; i < XmlNodeList.Count; i++)
            {
                // Children without an Id are skipped. Any child with an Id must also carry IsBig,
                // PictureName and Url, because each is read without a null check and
                // Convert.ToInt32 throws on non-numeric text.
                if (XmlNodeList[i].Attributes != null && XmlNodeList[i].Attributes["Id"] != null)
                {
                    InterAction m_temInterAction = new InterAction();

                    m_temInterAction.id = System.Convert.ToInt32(XmlNodeList[i].Attributes["Id"].Value);
                    m_temInterAction.isBig = System.Convert.ToInt32(XmlNodeList[i].Attributes["IsBig"].Value);
                    m_temInterAction.picture = System.Convert.ToString(XmlNodeList[i].Attributes["PictureName"].Value);
                    m_temInterAction.url = System.Convert.ToString(XmlNodeList[i].Attributes["Url"].Value);
                    m_interAction.Add(m_temInterAction);
                }
            }
        }

        private IEnumerator showAnamition()
        {
            foreach (GameObject item in interActionGameObject)
            {
                // Every tile is made transparent at once before the staggered fade-in, so a tile
                // not yet picked stays invisible.
                TweenAlpha.Begin(item, 0, 0);   
            }

            List<GameObject> tem = new List<GameObject>();
            foreach (GameObject item in interActionGameObject)
            {
                tem.Add(item);  
            }

            if (tem.Count == 0)
            {
                yield break;
            }

            // The first tile always fades first. Each fade and each pause after it lasts a random
            // 0.1 to 1.1 seconds, and the remaining tiles are picked at random and removed so that
            // each fades once.
            float waittingTime1 = UnityEngine.Random.Range(0.1f, 1.1f);
            TweenAlpha.Begin(tem[0], waittingTime1, 1);
            waittingTime1 = UnityEngine.Random.Range(0.1f, 1.1f);
            yield return new WaitForSeconds(waittingTime1);

            tem.RemoveAt(0);

            while (tem.Count != 0)
            {
                int order = UnityEngine.Random.Range(0, tem.Count);
                float waittingTime = UnityEngine.Random.Range(0.1f, 1.1f);
                TweenAlpha.Begin(tem[order], waittingTime, 1);
                waittingTime = UnityEngine.Random.Range(0.1f, 1.1f);
                yield return new WaitForSeconds(waittingTime);

                tem.RemoveAt(order);
            }
        }

        public override void Show()
        {
            gameObject.SetActive(true);
            // A new fade sequence starts on every Show. Deactivating the object in Hide stops any
            // sequence still running.
            StartCoroutine(showAnamition());
        }

        public override bool Hide()
        {
            gameObject.SetActive(false);
            return true;
        }
    }

    /// <summary>
    /// One config entry: the picture name, the URL opened on click, and isBig, where 1 means a tile
    /// that takes its own instance.
    /// </summary>
    public class InterAction
    {
        public int id;
        public string picture;
        public string url;
        public int isBig;
    }
}
