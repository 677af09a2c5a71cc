/*
 * Shows a short message with one OK button. The base panel setup runs and the panel is hidden at
 * wake, ShowMessage writes the text and stores an optional callback, and OK hides the panel before
 * calling it.
 */
using UnityEngine;
using System;

public class MessageOKLittlePanel : NGUIBasePanel 
{
    Action _callBack = null;
    protected override void Awake()
    {
        base.Awake();

        UIHelper.Register(GetObj("Animation/Content/Button")).onClick = OnClickOK;

        Hide();
    }
	
    public void ShowMessage(string msg)
    {
        ShowMessage(msg, null);
    }

    public void ShowMessage(string msg, Action callBack)
    {
        // The same text goes into both labels.
        UILabelContent.ParseContent(GetWidget<UILabel>("Animation/Content/Label"), msg);
        UILabelContent.ParseContent(GetWidget<UILabel>("Animation/Content/Label2"), msg);

        _callBack = callBack;
        Show();
    }

    void OnClickOK(GameObject go)
    {
        // The callback runs after hiding, so it can show another message through this panel.
        Hide();
        if (_callBack != null)
            _callBack();
    }
}
