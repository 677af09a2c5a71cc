/*
 * Holds the red and blue team icons, win counts and names, a best label, a video item grid and
 * left and right background sprites for a league entry. Awake registers it with CodeUpdateManager
 * by simple type name.
 */
using UnityEngine;
using selneRo.Project.UIScript.Observer;

namespace selneRo.Project.UIScript.Observer
{
    public class XDataVideoLeagueItem : MonoBehaviour
    {
        public UITexture RedTeamIcon;

        public UITexture BlueTeamIcon;

        public UILabel RedWinCount;

        public UILabel BlueWinCount;

        public UILabel RedName;

        public UILabel BlueName;

        public UILabel Best;

        public UIGrid VideoItemRoot;

        public UISprite LeftBackGround;

        public UISprite RightBackGround;



        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
        }
    }

}
