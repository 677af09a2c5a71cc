/*
 * On click, sets LoadingLevelConfig to load GameHallScene and open the battle mode selection view.
 */
using UnityEngine;

public class BackSelectHero : MonoBehaviour
{

	void Start ()
    {

	}

	void Update ()
    {

	}

    void OnClick()
    {
        selneRo.Project.Assets.Scripts.GameStates.LoadingLevelConfig.loadingLevel = "GameHallScene";
        selneRo.Project.Assets.Scripts.GameStates.LoadingLevelConfig.to_view = selneRo.Project.Assets.Scripts.GameStates.GameState.BATTLE_MODE_SELECT;
    }

}
