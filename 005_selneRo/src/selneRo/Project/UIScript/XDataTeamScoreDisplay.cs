/*
 * Holds team score labels, the p1, p2 and bg objects, root Transforms with prefabs for enemy
 * heroes and battle mates, chosen-enemy name and HP labels, and microphone and voice CD widgets;
 * Awake registers the runtime class name.
 */
using UnityEngine;
namespace selneRo.Project.UIScript
{
    public class XDataTeamScoreDisplay : MonoBehaviour
    {
        public UILabel lbOurKillHeroNum;
        public UILabel lbEnemyKillHeroNum;
        public UILabel lbOurKillSoldierNum;
        public UILabel lbEnemyKillSoldierNum;
        public GameObject p1;
        public GameObject p2;
        public GameObject bg;
        public Transform enemyHeroRoot;
        /// <summary>
        /// Each prefab field is listed next to a root Transform, and any link between them is by
        /// name only.
        /// </summary>
        public GameObject enemyHeroPrefab;
        public Transform battleMateRoot;
        public GameObject battleMatePrefab;
        public GameObject objChooseEnemyInfo;
        public UILabel enemyNameLabel;
        public UILabel enemyHPLabel;
        public UILabel enemyHPLimitLabel;

        /// <summary>
        /// The microphone button, voice CD label and voice CD sprite make up the voice group.
        /// </summary>
        public GameObject objMicPhoneButton;
        public UILabel voiceCDTimeLabel;
        public UISprite voiceCDTimeSprite;
        /// <summary>
        /// 监听广播
        /// </summary>
        private void Awake()
        {
            CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
        }
        void Start () {
        }
    }

}
