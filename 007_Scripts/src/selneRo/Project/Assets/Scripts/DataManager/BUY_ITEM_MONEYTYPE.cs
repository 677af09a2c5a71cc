/*
 * Currency types an item exchange can use, numbered from zero.
 */
namespace selneRo.Project.Assets.Scripts.DataManager
{
    public enum BUY_ITEM_MONEYTYPE //兑换类型
    {
        Credit = 0,                   //老虎币
        Gold = 1,                      //云豹币
        BattleMoney = 2,               //战际币[暂时用不到]
    }
}
