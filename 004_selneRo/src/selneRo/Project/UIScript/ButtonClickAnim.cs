/*
 * Adds a scale-and-fade burst to a clickable object: each click restarts a TweenScale and a
 * TweenAlpha on a child cloned from a loaded prefab. Awake can copy settings from an
 * XDataButtonClickAnim companion. Start builds the child and sizes it from the object's
 * BoxCollider. It sets initSuccess only when the prefab, its sprite, both tweens and the collider
 * are all found, and PlayAnim does nothing until then.
 */
using UnityEngine;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// 挂在可点击的物体上，按钮产生比自身大的动效
    /// </summary>
    public class ButtonClickAnim : MonoBehaviour
    {

        private const float expandRatio = 0.4f;  //一般情况下的特效预设文件在自身按钮size的基础上的扩大倍数

        public float sizeExpand;    //在static size基础上的扩展尺寸


        public Vector3 fromV3 = Vector3.zero;   //起始大小
        public Vector3 toV3 = Vector3.zero;     //最大大小

        public Vector3 pos = Vector3.zero;
        public Vector3 rot = Vector3.zero;

        private GameObject buttonAnim;
        private TweenScale twnScl;
        private TweenAlpha twnAlph;
        private bool initSuccess = false;

        public void PlayAnim()
        {
            if (!initSuccess)
            {
                return;
            }
            // Resetting before PlayForward restarts each tween from its start values, even if the
            // previous click's playback is still running.
            twnScl.ResetToBeginning();
            twnScl.PlayForward();
            twnAlph.ResetToBeginning();
            twnAlph.PlayForward();
        }

        // Use this for initialization
        void Start()
        {
            GameObject uiPrefab = FS.LoadUI(UIPrefabManager.UIDefine["ButtonClickAnimPrefab"], typeof(GameObject)) as GameObject;
            if (uiPrefab == null)
            {
                return;
            }
            //初始化特效要在Perfab预设的基础上缩放，
            //因为NGUI的BUG，改变Prefab的scale会改变JS初始化Perfab时的大小
            buttonAnim = NGUITools.AddChild(gameObject, uiPrefab);
            UISprite spTemp_ = buttonAnim.GetComponent<UISprite>();
            twnScl = buttonAnim.GetComponent<TweenScale>();
            twnAlph = buttonAnim.GetComponent<TweenAlpha>();
            if (null == spTemp_ || null == twnScl || null == twnAlph)
            {
                return;
            }

            //摆放动效的位置
            BoxCollider col_ = GetComponent<BoxCollider>();
            if (col_ == null)
            {
                return;
            }
            // A zero pos is treated as unset, and the effect is then centred on the collider in x
            // and y, with z forced to 0.
            if (pos == Vector3.zero)
            {
                buttonAnim.transform.localPosition = new Vector3(col_.center.x, col_.center.y, 0);
            }
            else
            {
                buttonAnim.transform.localPosition = pos;
            }
            // The rotation is set in world space, not relative to the button.
            buttonAnim.transform.rotation = Quaternion.Euler(rot.x, rot.y, rot.z);

            // The sprite is square, sized to the collider's larger side plus sizeExpand; a 120x60
            // collider with sizeExpand 20 gives a 140x140 sprite.
            spTemp_.height = spTemp_.width = (int)(Mathf.Max(col_.size.x, col_.size.y) + sizeExpand);

            twnScl.from = fromV3;
            // A zero toV3 is treated as unset, which gives a default peak scale of 1.4 in x and y.
            if (toV3 == Vector3.zero)
            {
                twnScl.to = new Vector3(1.4f, 1.4f, 1);
            }
            else
            {
                twnScl.to = toV3;
            }

            initSuccess = true;
            
        }

        void OnClick()
        {
            PlayAnim();
        }

        void Awake()
        {
            XDataButtonClickAnim xData = GetComponent<XDataButtonClickAnim>();
            if (xData != null)
            {
                enabled = xData.enabled;
                sizeExpand = xData.sizeExpand;
                fromV3 = xData.fromV3;
                toV3 = xData.toV3;
                pos = xData.pos;
                rot = xData.rot;
            }
        }
    }
}
