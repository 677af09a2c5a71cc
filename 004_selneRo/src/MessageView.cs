/*
 * Game state for mail. It is shown as the MessagePanel under the "MessagePrefab" key and hidden
 * again on exit.
 */
using UnityEngine;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.DataManager;

public class MessageView : GameBaseState
{
    public MessageView()
    {
    }

    public override GameState StateType
    {
        get
        {
            return GameState.mail;
        }
    }

    public override void OnPreEnter(GameState lastState)
    {
        base.OnPreEnter(lastState);

        switch (lastState)
        {
            case GameState.hall:
                break;
        }
    }

    //进入
    public override void OnEnter(GameState lastState)
    {
        // MenuPanel is left untouched here. HallView skips MenuPanel.OnExitState when going to
        // mail and skips OnEnterState when coming back, and MsgInviteView calls OnExitState when
        // entered from mail.
        PlayerUIManager.UIManager.Instance.GetPanel<MessagePanel>(UIPrefabManager.UIDefine["MessagePrefab"], true).Show();
    }

    //退出
    public override void OnExit(GameState nextState)
    {
        base.OnExit(nextState);
        switch (nextState)
        {
            case GameState.hall:
                break;
        }
        PlayerUIManager.UIManager.Instance.GetPanel<MessagePanel>(UIPrefabManager.UIDefine["MessagePrefab"], true).Hide();
    }
}
