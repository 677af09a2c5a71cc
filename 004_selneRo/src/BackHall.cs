using UnityEngine;

public class BackHall : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    #region button events
    /// <summary>
    /// Only writes the target scene and view into LoadingLevelConfig; the scene switch itself is
    /// driven elsewhere from these values.
    /// </summary>
    void OnClick()
    {
        selneRo.Project.Assets.Scripts.GameStates.LoadingLevelConfig.loadingLevel = "GameHallScene";
        selneRo.Project.Assets.Scripts.GameStates.LoadingLevelConfig.to_view = selneRo.Project.Assets.Scripts.GameStates.GameState.HALL;
    }
    #endregion
}
