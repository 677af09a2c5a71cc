/*
 * Drives the battle loading screen by listening to the level's battle-init progress. Once progress
 * reaches 100, or a hall scene loads, it destroys the whole UI root it belongs to. For the NewMap
 * mode heading to the judge_skill_2 state, it swaps the default picture for a teach loading panel.
 * The progress listener is removed in OnDestroy, which the root's destruction triggers.
 */
namespace selneRo.Project.UIScript
{
	using UnityEngine;
	using global::selneRo.Project.Assets.Scripts.GameLogic;
	using global::selneRo.Project.Assets.Scripts.DataManager;
	using global::selneRo.Project.Assets.Scripts.DataManager.Combat;
	using global::selneRo.Project.Assets.Scripts.GameStates;
	using global::selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
	using global::selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
	using global::selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
	using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
	using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
	using evvaRa.Charactor;

	using global::selneRo;
	public class NormalLoading : MonoBehaviour
	{
		Transform objLoading = null;
		Transform objTexture = null;

		private void Start()
		{
			LevelInfoManager.GetInstance().m_BattleInitRate.AddListener(OnSelfLoadingProgressChanged);
			objLoading = transform.FindChild("LoadingText");
			objTexture = transform.FindChild("Texture");
			// Applies only to this one map and target state. The background texture is hidden, the
			// loading text is moved 200 units down, and the teach panel is added as a child.
			if(CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.NewMap && LoadingLevelConfig.to_view == GameState.judge_skill_2)
			{
				if(objTexture)
				{
					objTexture.gameObject.SetActive(false);
				}
				if(objLoading)
				{
					objLoading.localPosition = new Vector3(objLoading.localPosition.x,objLoading.localPosition.y-200,objLoading.localPosition.z);
				}
				GameObject loadingObj = (GameObject)cybeZo.FS.LoadUI (UIPrefabManager.UIDefine ["TeachLoadingPanel"], typeof(GameObject));
				if (loadingObj)
				{
					NGUITools.AddChild (gameObject, loadingObj);
					loadingObj.SetActive (true);
				}
			}
		}
		
		void OnSelfLoadingProgressChanged(int cur, int last)
		{
			// Any value of 100 or more counts as finished. The end event is raised before the root
			// is destroyed.
			if (cur >= 100)
			{
				UIEventManager.Instance.RaiseEvent(UIEventDefine.NormalEvent.BattleLoadingEnd, null);

				FinishLoading();
			}
		}

		void OnDestroy()
		{
			LevelInfoManager.GetInstance().m_BattleInitRate.RemoveListener(OnSelfLoadingProgressChanged);
		}

		/// <summary>
		/// Returning to either hall scene also tears down the loading UI, even if progress never
		/// reached 100.
		/// </summary>
		void OnLevelWasLoaded()
		{
			if (Application.loadedLevelName == "GameHallScene" || Application.loadedLevelName == "OffLineHallScene")
			{
				FinishLoading();
			}
		}

		/// <summary>
		/// Destroys the NGUI root of this object, not just this component, so the entire loading UI
		/// goes away.
		/// </summary>
		void FinishLoading()
		{
			GameObject root = NGUITools.GetRoot(gameObject);
			GameObject.Destroy(root);
		}

	}
}
