/*
 * Holds the scene name to start, defaulting to GameHallScene; Awake replaces it and enabled from
 * XDataStartGame.
 */
using UnityEngine;

namespace selneRo.Project.Assets.Scripts.GameHallScript
{
public class StartGame : MonoBehaviour
{
	public string level = "GameHallScene";

	void Awake ()
	{
        XDataStartGame xData = GetComponent<XDataStartGame>();

        if (xData != null)
        {
            this.enabled = xData.enabled;
            this.level = xData.level;
        }
	}
}
}
