/*
 * Runs the startup splash: it shows an unpack progress bar, runs a one-time resource extraction
 * when the PlayerPrefs flag under GameExtractSystem.PREF_KEY is 0, then fades the root widget out
 * and loads "GameHallScene". Start launches PlayTexture, which calls androidUnZipRes, whose
 * progress callback UpdateExtractUi writes the real percentage into m_nRealRate. Each frame,
 * Update lets the displayed percentage m_nVirtualRate creep up toward that value and loads the
 * hall when it hits 100. A click or touch can load the hall early, but only when extraction is not
 * running and the flag is already set.
 */
using Assets.GameScripts.Others;
using UnityEngine;
using System.Collections;

public class TexturePanel : MonoBehaviour {
    public      string[]    LangContent;
    private    AudioSource mSound;
    private    UIWidget    mRoot;

    private    float mWaitTime;
    private    float mSpeed;
    private    float mDeltaTime;
    private    float mSoundLength;
    private    bool  mLeave = false;  
    /// <summary>
    /// Time the progress bar was last shown; androidUnzipSlider caps the displayed percentage by
    /// the seconds elapsed since then.
    /// </summary>
    float      m_fTimeBeg;
    bool       m_bUnzipShow;
    bool 	   m_bUnzipIng;
    int m_nVirtualRate;					//解压进度表现值

    int m_nRealRate;					//解压进度实际值

	public UILabel m_labelUnzip = null;
    public GameObject m_unzipSlider;
    public UISlider m_UISlider;
    /// <summary>
    /// Copies scene references from an XDataTexturePanel on the same object when present, then Init
    /// and Reset run so the timings and full alpha are set before Start begins the coroutine.
    /// </summary>
    void Awake()
    {
        Debug.Log("TexturePanel awake");
        var data = GetComponent<XDataTexturePanel>();
        if (data != null)
        {
            enabled = data.enabled;
            mSound = data.Sound;
            mRoot = data.root;
            m_labelUnzip = data.labelUnzip;
            m_unzipSlider = data.unzipSlider;
            if(m_unzipSlider != null)
            {
                m_UISlider = m_unzipSlider.GetComponent<UISlider>();
            }
            LangContent = data.LangContent;
        }
        Init();
        Reset();
        this.StopAllCoroutines();
    }

    /// <summary>
    /// Progress callback handed to the extraction coroutine; a total of 0 is treated as 100 so the
    /// division cannot fail.
    /// </summary>
    private void UpdateExtractUi(int total, int cur, string curfile)
    {
        if (total == 0)
        {
            total = 100;
        }
        // Integer percentage, for example cur 30 of total 120 gives 3000 / 120 = 25; the slider
        // below uses float division instead.
        m_nRealRate = 100 * cur / total;
        if (m_labelUnzip != null)
        {
            m_labelUnzip.text = LangContent[XDataUILabelContent2.LanguageIndex()] + m_nRealRate + "%";
        }
        if(m_UISlider != null)
        {
            m_UISlider.value =1f* cur / total;
        }
       
    }
    
    /// <summary>
    /// Extracts resources only when the stored flag is 0; otherwise it just clears m_bUnzipIng so
    /// later code loads the hall directly.
    /// </summary>
    IEnumerator androidUnZipRes()
    {
        string PREF_KEY = GameExtractSystem.PREF_KEY;
        int UnzipComplete = PlayerPrefs.GetInt (PREF_KEY, 0);
        DevDebug.Log("showUnzipSlider begin:UnzipComplete=" + UnzipComplete + ";PREF_KEY="+PREF_KEY);
        cybeZo.FS.Init ();        //告诉C#层rootPath
        if (UnzipComplete == 0)    //版本号(持久化标识)   1 fastLogin = true ...
        {
            if (m_unzipSlider != null)
            {
                m_unzipSlider.active = true;
            }
            
            yield return StartCoroutine (GameExtractSystem.instance.AndExtractResource (UpdateExtractUi, false));
            // Setting the real rate to 100 lets the displayed value climb to 100, which is what
            // makes androidUnzipSlider load the hall.
            m_bUnzipIng = true;
            m_nRealRate = 100;
            cybeZo.TSingleton<AbMgr.ABDependenceDataMgr>.GetInstance().Init();
        }
        else
        {
            //如果解压了就不再解压了  //直接启动!
            m_bUnzipIng = false;
        }
    }

    void Start()
    {
        if (gameObject.activeSelf)
        {
            StartCoroutine("PlayTexture");
        }
    }



    void Update()
    {
		if (Input.touchCount > 0 && Input.GetTouch (0).phase == TouchPhase.Began ||
		    Input.GetMouseButtonDown (0))
		{
			OnClick ();
		}

        //安卓解压UI显示
        androidUnzipSlider();
    }



    void OnUnzipObbSuc(string param)
    {
        DevDebug.Log("OnUnzipObbSuc");
		GameExtractSystem.instance.LoadObbSuccess = true;
    }
    /// <summary>
    /// Expects a comma-separated string with at least three fields and stores the second as the OBB
    /// extraction count; int.Parse throws if that field is not a number.
    /// </summary>
    void OnUnzipObbRate(string param)
    {
        DevDebug.Log("OnUnzipObbRate- " + param);
        string[] rateInfo = param.Split(',');
        if (rateInfo.Length >= 3)
        {
            int cur = int.Parse(rateInfo[1]);
            GameExtractSystem.instance.nObbExtractCount = cur;
        }
    }
    private void showUnzipSlider()
    {
        DevDebug.Log("showUnzipSlider begin");
        m_fTimeBeg = Time.time;
        m_bUnzipShow = true;
        if (m_unzipSlider != null)
        {
            m_unzipSlider.SetActive(true);
        }
    }

    /// <summary>
    /// Animates the displayed percentage: it rises by at most one per frame, never past the real
    /// rate, and never past elapsed seconds times a random speed.
    /// </summary>
    void androidUnzipSlider()
    {
        if (m_bUnzipShow)
        {
            if (m_nVirtualRate < m_nRealRate)
            {
                int randspeed = Random.Range(2, 7);
                // Random.Range with ints excludes the upper bound, so the speed is 2 to 6; for
                // example 2.5 s elapsed at speed 4 allows up to 10%.
                int timerate = (int)((Time.time - m_fTimeBeg) * randspeed); //随机速度，取决于给多少frame处理
                if (m_nVirtualRate < timerate)
                {
                    m_nVirtualRate++;
                }
                if (m_labelUnzip != null)
                {
                    m_labelUnzip.text = LangContent[XDataUILabelContent2.LanguageIndex()] + m_nVirtualRate + "%";
                }

                if (m_UISlider != null)
                {
                    m_UISlider.value = m_nVirtualRate / (float)100;
                }
            }

            // Clearing m_bUnzipShow right after the load call keeps the scene load from being
            // requested again on later frames.
            if (m_nVirtualRate == 100)
            {
                Application.LoadLevelAsync("GameHallScene");
                m_bUnzipShow = false;
            }
        }
    }


    void Init()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Screen.width > 1136)
            {
                float factor = 1136.0f / Screen.width;
                DevDebug.Log("SetResolution:" + (int)(factor * Screen.height));
            }
        }

        if (mSound)
        {
            mSoundLength = mSound.clip.length;
            // The fade starts after 20% of the clip; without a sound the clip counts as 5 s with a
            // 1 s wait.
            mWaitTime = mSoundLength * 0.2f;
        }
        else
        {
            mSoundLength = 5;
            mWaitTime = 1;
        }

        mSpeed = 3;
        if (m_unzipSlider != null){
            m_unzipSlider.active = false;
        }
    }   

    void OnClick()
    {

        if (mLeave)
            return;

        // mLeave is set before the flag check, so later clicks do nothing and the fade loop in
        // PlayTexture stops even when no scene is loaded here.
        mLeave = true;
        int UnzipComplete = PlayerPrefs.GetInt (GameExtractSystem.PREF_KEY, 0);
		if(!m_bUnzipIng && UnzipComplete != 0) 
        { 
			Application.LoadLevelAsync ("GameHallScene");
		}
    }

    IEnumerator PlayTexture()
    {
        DevDebug.Log("PlayTexture begin");
        yield return null;
        showUnzipSlider();
        yield return StartCoroutine(androidUnZipRes());

        UITexture texLogo = null;
        var trans = transform.Find("Texture/Logo");
        if (trans!=null)
        {
            texLogo = trans.GetComponent<UITexture>();
        }

        // With no logo texture there is nothing to fade, so the hall loads at once.
        if (texLogo == null || texLogo.mainTexture==null)
        {
            Application.LoadLevelAsync ("GameHallScene");
            yield break;
        }

        yield return new WaitForSeconds(mWaitTime);
        
        while (!mLeave)
        {
            mDeltaTime = Time.deltaTime;

            yield return new WaitForSeconds(mDeltaTime);

            if (mSoundLength - mWaitTime <= 0)
            {
                continue; //没有声音咱就傻傻的形成死循环吧。。。
            }

            // Alpha drops by frame time × 3 / (length − wait); with the defaults (5 s and 1 s) the
            // fade from 1 to 0 uses about 1.33 s of summed frame time.
            float deltaAlpha = mDeltaTime * mSpeed / (mSoundLength - mWaitTime);


            if (mRoot)
            {
                if (mRoot.alpha > 0)
                {
                    mRoot.alpha -= deltaAlpha;
                }
                else
                {
                    mLeave = true;
                    // If extraction ran in this session, the bar is shown again with a fresh start
                    // time, and the hall loads from androidUnzipSlider instead of here.
                    if (m_bUnzipIng)
					{
					    showUnzipSlider();
					}
					else
					{
						Application.LoadLevelAsync("GameHallScene");
					}
                }
            }
        }
    }

    void Reset()
    {
        if (mRoot)
        {
            mRoot.alpha = 1;
        }
    }
}
