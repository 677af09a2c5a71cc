/*
 * Keeps a registry of shop slot components, keyed by grid row and column, and answers layout
 * questions about it. Each AddSlot call records either a battle shop slot or a prepare slot,
 * together with the ShopItemDrawLineCtrl on the same GameObject. Line drawing uses that registry
 * to get the controllers in a column and the horizontal spacing between columns. The spacing is
 * measured from the row-0 slots in columns 0 and 1 and is cached once it is positive. Slots must
 * be registered before the spacing is first asked for; until then it comes back as 0 and is
 * measured again on the next call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using cybeZo;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// Record for one slot: its grid row and column, and exactly one of the two slot display kinds,
    /// with the other left null. drawLineCtrl comes from the same GameObject and may be null.
    /// </summary>
    public class ShopSlotUIArgs
    {
        public int slotRow;
        public int slotColumn;
        public BattleShopSlotDisplay shopSlot;
        public PrepareBattleShopSlotDisplay prepareShopSlot;
        public ShopItemDrawLineCtrl drawLineCtrl;

        public ShopSlotUIArgs()
        {

        }
    }

    public class BattleShopUIHelper : TSingleton<BattleShopUIHelper>, IDisposable
    {

        /// <summary>
        /// Cached column spacing. A value of 0 (or less) means it is not known yet, so each call to
        /// GetDistBetweenTwoColumns measures it again.
        /// </summary>
        private float mDistBetweenTwoColumns = 0;

        List<ShopSlotUIArgs> mShopSlotArgList = new List<ShopSlotUIArgs>();


        public BattleShopUIHelper()
        {
            
        }

        public void Dispose()
        {
			
        }

        /// <summary>
        /// Registers a battle shop slot and ignores null. Registering the same cell again adds a
        /// second entry instead of replacing the first. A slot with no draw-line controller is kept
        /// but is left out of GetDrawLinesByColum.
        /// </summary>
        public void AddSlot(int slotRow, int slotColumn, BattleShopSlotDisplay shopSlot)
        {
            if (null == shopSlot)
            {
                return;
            }

            ShopSlotUIArgs args = new ShopSlotUIArgs();
            args.slotRow = slotRow;
            args.slotColumn = slotColumn;
            args.shopSlot = shopSlot;
            args.drawLineCtrl = shopSlot.GetComponent<ShopItemDrawLineCtrl>();
            mShopSlotArgList.Add(args);
        }

        /// <summary>
        /// Same as the other overload, but fills prepareShopSlot, so GetShopItemByItemID never
        /// returns this entry.
        /// </summary>
        public void AddSlot(int slotRow, int slotColumn, PrepareBattleShopSlotDisplay shopSlot)
        {
            if (null == shopSlot)
            {
                return;
            }

            ShopSlotUIArgs args = new ShopSlotUIArgs();
            args.slotRow = slotRow;
            args.slotColumn = slotColumn;
            args.prepareShopSlot = shopSlot;
            args.drawLineCtrl = shopSlot.GetComponent<ShopItemDrawLineCtrl>();
            mShopSlotArgList.Add(args);
        }

        /// <summary>
        /// Builds a new list, in registration order, of each non-null draw-line controller
        /// registered in the given column. The list is empty when nothing matches.
        /// </summary>
        public List<ShopItemDrawLineCtrl> GetDrawLinesByColum(int colum)
        {
            List<ShopItemDrawLineCtrl> ret = new List<ShopItemDrawLineCtrl>();
            
            for (int i = 0; i < mShopSlotArgList.Count; ++i)
            {
                if (mShopSlotArgList[i].slotColumn == colum && mShopSlotArgList[i].drawLineCtrl != null)
                {
                    ret.Add(mShopSlotArgList[i].drawLineCtrl);
                }
            }

            return ret;
        }

        /// <summary>
        /// 获取两列之间垂直分割线的距离
        /// </summary>
        public float GetDistBetweenTwoColumns()
        {
            // A positive cached value is returned at once. A zero or negative result is stored but
            // measured again on every call.
            if (mDistBetweenTwoColumns > 0)
            {
                return mDistBetweenTwoColumns;
            }
                
            Transform firstColumnTrans = null;
            Transform secondColumnTrans = null;

            // Only row 0 is read. If several entries share row 0 in the same column, the last one
            // registered decides the transform.
            for (int i = 0; i < mShopSlotArgList.Count; ++i)
            {
                if (mShopSlotArgList[i].slotRow == 0)
                {
                    if (mShopSlotArgList[i].slotColumn == 0)
                    {
                        if (mShopSlotArgList[i].shopSlot != null)
                        {
                            firstColumnTrans = mShopSlotArgList[i].shopSlot.CachedTransform;
                        }
                        else if (mShopSlotArgList[i].prepareShopSlot != null)
                        {
                            firstColumnTrans = mShopSlotArgList[i].prepareShopSlot.CachedTransform;
                        }
                    }
                    else if (mShopSlotArgList[i].slotColumn == 1)
                    {
                        if (mShopSlotArgList[i].shopSlot != null)
                        {
                            secondColumnTrans = mShopSlotArgList[i].shopSlot.CachedTransform;
                        }
                        else if (mShopSlotArgList[i].prepareShopSlot != null)
                        {
                            secondColumnTrans = mShopSlotArgList[i].prepareShopSlot.CachedTransform;
                        }
                    }
                }
            }

            if (firstColumnTrans != null && secondColumnTrans != null)
            {
                // Example: column 0 at local x -150 and column 1 at x 150 give 300. If either
                // transform is missing, the previous value (0 at first) is returned.
                mDistBetweenTwoColumns = secondColumnTrans.localPosition.x - firstColumnTrans.localPosition.x;
            }

            return mDistBetweenTwoColumns;
        }

        /// <summary>
        /// Linear search for the first battle shop slot whose ItemID and actived flag both match.
        /// Prepare slots are skipped, and null is returned when nothing matches.
        /// </summary>
        public BattleShopSlotDisplay GetShopItemByItemID(int itemId, bool isActived)
        {
            for (int i = 0; i < mShopSlotArgList.Count; ++i )
            {
                if (mShopSlotArgList[i].shopSlot != null && mShopSlotArgList[i].shopSlot.ItemID == itemId && mShopSlotArgList[i].shopSlot.actived == isActived)
                {
                    return mShopSlotArgList[i].shopSlot;
                }
            }

            return null;
        }
    }

}
