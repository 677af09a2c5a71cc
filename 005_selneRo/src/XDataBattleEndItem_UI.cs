using UnityEngine;

/// <summary>
/// Widgets for one player's row on the battle-end screen. The row registers with the code-update
/// manager by class name.
/// </summary>
public class XDataBattleEndItem_UI : MonoBehaviour
{
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);   
    }
    /// <summary>
    /// This fixes the length of the equipment icon array. Prefabs must assign exactly this many
    /// slots.
    /// </summary>
    private const int MaxEquipmentNum = 6;

   
    public XDataPlayerTag CurrentPlayerTag;
    
    
    public GameObject AddFriendButton;
    public GameObject reportButton;    

    // Player name displayed.
    public UILabel CharName;
    // Hero name displayed.
    public UILabel HeroName;
    // Kill hero num.
    public UILabel KillHeroNum;
    // Kill solider num.
    public UILabel KillSoldierNum;
    // Dead num.
    public UILabel DeadNum;
    // Money num.
    public UILabel MoneyNum;
    public UILabel AssistNum;
    // Player avatar displayed.
    public UITexture CharIcon;
    public UITexture HeadFrame;
    // Hero avatar displayed.
    public UITexture HeroIcon;

    public UISprite countryIconSprite;

    // Praise prefab.
    public UITexture praiseIcon;

    // Equipment num sprite record location.
    public UISprite[] iconSprites = new UISprite[MaxEquipmentNum];

    private void Start()
    {

    }

}
