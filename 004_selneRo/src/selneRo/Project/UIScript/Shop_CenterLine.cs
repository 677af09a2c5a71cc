/*
 * Moves a container of up to three shop slots sideways according to how many of them currently
 * show an item. Start caches the BattleShopSlotDisplay of the first MAX_LENGTH children. Update
 * counts the slots with ItemID above 0 on every frame. SetCurrentActiveNum moves the container
 * only when that count changes: to x = OFFSET_X for two items, and to x = 0 for one or three. With
 * no target transform the component disables itself.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class Shop_CenterLine : MonoBehaviour
    {
        public Transform needCenteredTrans;

        private const int MAX_LENGTH = 3;
        private const float OFFSET_X = 125.0f;

        /// <summary>
        /// 用来保存所有的子节点
        /// </summary>
        private BattleShopSlotDisplay[] mChildrenSlot;

        /// <summary>
        /// 用来保存临时数量， 在update中这个数量是会更改的
        /// </summary>
        private int mTempCounter;

        /// <summary>
        /// 用来保存每次的数量，并设置偏移量
        /// </summary>
        private int mActiveNum = 0;

        void Awake()
        {
            XDataShop_CenterLine data = GetComponent<XDataShop_CenterLine>();
            if(data != null)
            {
                enabled = data.enabled;
                needCenteredTrans = data.needCenteredTrans;
            }
        }

        // Use this for initialization
        void Start()
        {
            // Without a target there is nothing to move, so the component switches itself off and
            // Update does not run.
            if (null == needCenteredTrans)
            {
                enabled = false;
                return;
            }

            // Example: five children cache three slots. Two children cache two, so the count can
            // then never reach three.
            int fixedCount = Mathf.Min(MAX_LENGTH, needCenteredTrans.childCount);
            mChildrenSlot = new BattleShopSlotDisplay[fixedCount];

            for (int i = 0; i < fixedCount; i++)
            {
                // A child without the component leaves a null entry, which Update skips.
                mChildrenSlot[i] = needCenteredTrans.GetChild(i).GetComponent<BattleShopSlotDisplay>();
            }
        }

        // Update is called once per frame
        void Update()
        {
            // If Start built no array, the component disables itself here as well.
            if (null == mChildrenSlot)
            {
                enabled = false;
                return;
            }

            // 得到正在展示的商店装备的数量
            this.mTempCounter = 0;
            for (int i = 0; i < mChildrenSlot.Length; i++)
            {
                if (mChildrenSlot[i] != null && mChildrenSlot[i].ItemID > 0)
                {
                    mTempCounter++;
                }
            }

            SetCurrentActiveNum(mTempCounter);
        }

        /// <summary>
        /// Example: going from 3 to 2 moves the container to x 125. Going from 2 to 0 stores 0 but
        /// leaves it at 125. Going from 0 to 1 moves it back to 0. At startup mActiveNum is 0, so
        /// an empty count returns early.
        /// </summary>
        private void SetCurrentActiveNum(int num)
        {
            if (num == mActiveNum || null == needCenteredTrans)
            {
                return;
            }
            mActiveNum = num;

            // A count of 0 records the new value but leaves the position unchanged.
            if (mActiveNum > 0)
            {
                if(mActiveNum == 2)
                {
                    needCenteredTrans.localPosition = new Vector3(OFFSET_X, needCenteredTrans.localPosition.y, needCenteredTrans.localPosition.z);
                }
                else
                {
                    needCenteredTrans.localPosition = new Vector3(0.0f, needCenteredTrans.localPosition.y, needCenteredTrans.localPosition.z);
                }
            }
        }
    }
}
