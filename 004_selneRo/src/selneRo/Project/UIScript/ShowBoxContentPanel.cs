/*
 * Panel that shows a box's contents as one comma-separated line of prop names and counts, and
 * hides itself when clicked.
 */
using System.Collections.Generic;

using cybeZo;
using selneRo;

using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.GameLogic.UILogic;
using selneRo.Project;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// 宝箱 中具体物品详情
    /// </summary>
   public class ShowBoxContentPanel: NGUIBasePanel
   {
       #region 引用
       /// <summary>
       /// Set once InitComponent has looked up the label, so the lookup runs only on the first
       /// Show.
       /// </summary>
       private bool _init = false;

       private UILabel _boxContent;
       #endregion

       protected override void Awake()
       {
           base.Awake();
       }

       /// <summary>
       /// 展示宝箱内容
       /// </summary>
       public void Show(List<BoxItemParam> itemList )
       {
           // A null list returns before the panel is shown.
           if (itemList == null)
               return;

           base.Show();

           if (!_init) InitComponent();
           if (_boxContent == null) return;

           string content = string.Empty;
           for (int i = 0; i < itemList.Count; i++)
           {
               // A separator is added in front of each entry once the content is no longer empty.
               if (content != string.Empty)
               {
                   content += "，";
               }

               BattleProp env = TSingleton<BattlePropManager>.GetInstance().GetData(itemList[i].ItemTemplateID);
               if (env == null)
                   continue;

               // Example: prop A with count 2 followed by prop B with count 1 gives "Ax2，Bx1".
               content += string.Format("{0}x{1}", env.Name, itemList[i].ItemCount);
           }

           _boxContent.text = content;
       }

       private void InitComponent()
       {
           _boxContent = this.GetComponent<UILabel>("BoxInfo");
           _init = true;
       }

       void OnClick()
       {
           Hide();
       }
   }
}
