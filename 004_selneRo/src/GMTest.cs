/*
 * In-game debug panel drawn with IMGUI. Tab shows a row of three buttons and Escape hides
 * everything. Each button opens its own window, which is drawn every OnGUI until its close button
 * clears its flag. The GM window turns numeric text fields into "$add..." commands raised as
 * UI_GM_ACTIVE events, or passes values straight to the GMToolsLogic and NewComerSystem
 * singletons. The other window edits and saves the user-info path, and the test window clears
 * PlayerPrefs and shows the server time. All three windows share one 240 by 240 rect, centred on
 * the screen size read when the component is created.
 */
using UnityEngine;

public class GMTest : MonoBehaviour
{
    bool bOpenGm = false;                        //GM开启标识
    bool bShowInfo = false;
    bool bOpenTools = false;
    bool mIsOpenGMTools = false;               //是否打开游戏内GM指令工具条
    bool mIsOpenOtherTools = false;               //是否打开游戏内脚本工具条
    bool mIsOpenTestTools = false;               //是否打开游戏内测试工具条
    string strAddHonor = string.Empty;          //增加荣誉值
    string strAddGold = string.Empty;           //增加游戏币
    string strAddDiamond = string.Empty;        //增加钻石
    /// <summary>
    /// IMGUI TextField returns the edited string each frame, so every input buffer has to be stored
    /// back into its field to keep what was typed.
    /// </summary>
    string strBattleCount = string.Empty;
    string strGmCMD = string.Empty;            //给服务器发送的gm指令
    string strStep = string.Empty;

    //移动窗口
    Rect mWinRect = new Rect((Screen.width / 2 - 120), (Screen.height / 2 - 120), 240, 240);
    string mPath = string.Empty;
    /// <summary>
    /// Result text of the last test action, shown in the test window's label until another press
    /// replaces it.
    /// </summary>
    string mTestLog = string.Empty;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Tab))
            bOpenGm = true;

        // Escape hides only the panel: the per-window flags keep their values, so Tab brings back
        // the same windows.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            bOpenGm = false;
        }       
    }

    void OnGUI()
    {
        if (bOpenGm)
        {
            DrawMainMenu();

            if (mIsOpenGMTools)
            {
                DrawGMWindow();
            }

            if (mIsOpenOtherTools)
            {
                DrawOtherWindow();
            }

            if (mIsOpenTestTools)
            {
                DrawTestWindow();
            }
        }
    }

    void DrawMainMenu()
    {
        GUILayout.BeginHorizontal();
        //GM Tools Open
        if (GUILayout.Button("GMTools"))
        {
            mIsOpenGMTools = true;
        }

        //Other Tools Open
        if (GUILayout.Button("OtherTools"))
        {
            mIsOpenOtherTools = true;
        }

        //Test Tools Open
        if (GUILayout.Button("TestTools"))
        {
            mIsOpenTestTools = true;
        }
        GUILayout.EndHorizontal();
    }

    void DrawGMWindow()
    {
        GUILayout.BeginHorizontal();
        // Window ids 0, 1 and 2 keep the three windows apart in IMGUI even though they share one
        // rect.
        GUILayout.Window(0, mWinRect, DoGMWindow, "GMTools");
        GUILayout.EndHorizontal();
    }

    void DoGMWindow(int windowId)                           //窗口中的内容绘制
    {
        //关闭当前窗口按钮
        if (GUILayout.Button("关闭"))
            mIsOpenGMTools = false;


        GUILayout.BeginVertical();
        GUILayout.Space(10);
        GUILayout.BeginHorizontal();
        strAddHonor = GUILayout.TextField(strAddHonor, GUILayout.Width(100));
        GUILayout.Space(5);
        if (GUILayout.Button("增加荣誉值", GUILayout.Width(100)))
        {
            int honor = 0;
            // Non-numeric or out-of-range text makes TryParse fail, and the button then does
            // nothing. For example, "50" sends "$addhonor 50".
            if (int.TryParse(strAddHonor, out honor))
            {
                selneRo.GameLogic.UILogic.UILogicManager.GetInstance().RaiseUIEvent(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.UI_GM_ACTIVE, string.Format("$addhonor {0}", honor));
            }
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        strAddGold = GUILayout.TextField(strAddGold, GUILayout.Width(100));
        GUILayout.Space(5);
        if (GUILayout.Button("增加金币", GUILayout.Width(100)))
        {
            int gold = 0;
            if (int.TryParse(strAddGold, out gold))
            {
                selneRo.GameLogic.UILogic.UILogicManager.GetInstance().RaiseUIEvent(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.UI_GM_ACTIVE, string.Format("$addgold {0}", gold));
            }
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        strAddDiamond = GUILayout.TextField(strAddDiamond, GUILayout.Width(100));
        GUILayout.Space(5);
        if (GUILayout.Button("增加钻石", GUILayout.Width(100)))
        {
            int diamond = 0;
            if (int.TryParse(strAddDiamond, out diamond))
            {
                // The diamond button sends the $addcredit command.
                selneRo.GameLogic.UILogic.UILogicManager.GetInstance().RaiseUIEvent(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.UI_GM_ACTIVE, string.Format("$addcredit {0}", diamond));
            }
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        strBattleCount = GUILayout.TextField(strBattleCount, GUILayout.Width(100));
        GUILayout.Space(5);
        if (GUILayout.Button("战斗场次", GUILayout.Width(100)))
        {
            int battleCount = 0;
            if (int.TryParse(strBattleCount, out battleCount))
            {
                // The battle count skips the UI event and goes straight to GMToolsLogic.
                cybeZo.TSingleton<GMToolsLogic>.GetInstance().ModifyBattleCount(battleCount);
            }
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        strGmCMD = GUILayout.TextField(strGmCMD, GUILayout.Width(140));
        GUILayout.Space(5);
        if (GUILayout.Button("高级", GUILayout.Width(60)))
        {
            // The command is sent exactly as typed, with no parsing and no check for empty text.
            selneRo.GameLogic.UILogic.UILogicManager.GetInstance().RaiseUIEvent(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.UI_GM_ACTIVE, strGmCMD);
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        strStep = GUILayout.TextField(strStep, GUILayout.Width(100));
        GUILayout.Space(5);
        if (GUILayout.Button("新手步骤", GUILayout.Width(60)))
        {
            int step = 0;
            if (int.TryParse(strStep, out step))
            {
                // In an unchecked context the cast to short keeps only the low 16 bits, so 70000
                // becomes 4464.
                cybeZo.TSingleton<selneRo.GameLogic.UILogic.GameHallLogic.NewComerSystem>.GetInstance().CurStep = (short)step;
            }
        }
        GUILayout.EndHorizontal();
        GUILayout.EndVertical();
    }
    
    void DrawOtherWindow()
    {
        GUILayout.Window(1, mWinRect, DoOtherWindow, "OtherTools");
    }

    void DoOtherWindow(int windowId)
    {
        //关闭当前窗口按钮
        if (GUILayout.Button("关闭"))
            mIsOpenOtherTools = false;

        GUILayout.BeginVertical();
        GUILayout.Space(10);

        GUILayout.BeginHorizontal();
        // The field is refilled from GMToolsLogic whenever it is empty, so clearing the text
        // brings back the current UserInfoPath on the next frame.
        if (mPath == string.Empty)
            mPath = cybeZo.TSingleton<GMToolsLogic>.GetInstance().UserInfoPath;

        mPath = GUILayout.TextField(mPath, GUILayout.Width(180));
        if (GUILayout.Button("保存用户", GUILayout.Width(60)))
        {
            // An empty path is not written back, but SaveUserInfo runs either way.
            if (mPath != string.Empty)
                cybeZo.TSingleton<GMToolsLogic>.GetInstance().UserInfoPath = mPath;
            cybeZo.TSingleton<GMToolsLogic>.GetInstance().SaveUserInfo();
        }
        GUILayout.EndHorizontal();

        GUILayout.EndVertical();
    }

    void DrawTestWindow()
    {
        GUILayout.Window(2, mWinRect, DoTestWindow, "TestTools");
    }

    void DoTestWindow(int windowId)
    {
        //关闭当前窗口按钮
        if (GUILayout.Button("关闭"))
            mIsOpenTestTools = false;

        if (GUILayout.Button("ClearPres", GUILayout.Width(100)))
        {
            // Deletes every PlayerPrefs key of the application, not only keys used by this tool.
            PlayerPrefs.DeleteAll();
        }

        GUILayout.BeginVertical();

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("服务器时间", GUILayout.Width(100)))
        {
            // The time is read once per press, so the label does not update by itself afterwards.
            mTestLog = "ServerTime: " + (selneRo.GameLogic.GameStrategy.ServerTime.CurServerTime);
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginVertical();
        GUILayout.Label(mTestLog, GUILayout.Width(240), GUILayout.MaxHeight(600));
        GUILayout.EndVertical();

        GUILayout.EndVertical();
    }
}
