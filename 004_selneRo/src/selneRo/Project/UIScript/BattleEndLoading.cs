/*
 * Keeps this NGUI panel alive across scene loads, and its _FinishAll coroutine destroys the object
 * one second after it starts.
 */
using UnityEngine;
using System.Collections;
namespace selneRo.Project.UIScript
{
	public class BattleEndLoading : NGUIBasePanel {
		void Start()
		{
            DontDestroyOnLoad(gameObject);
		}

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        IEnumerator _FinishAll()
        {
            yield return new WaitForSeconds(1f);
            Destroy(this.gameObject);
        }

        protected override void Awake()
        {
            base.Awake();
        }
	}
}
