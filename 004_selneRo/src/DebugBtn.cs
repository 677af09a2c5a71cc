/*
 * Opens the GM panel prefab through UIManager when the button is clicked.
 */
using PlayerUIManager;
using UnityEngine;

public class DebugBtn : MonoBehaviour
{
    public DebugBtn()
    {
    }

	void Start () 
	{
	}
	
	void Update () 
	{
	}

    void OnClick()
    {
        UIManager.Instance.GetPanel<GMPanel>("UIPrefab/GMPanel").Show();

    }
}
