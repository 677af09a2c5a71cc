/*
 * Adds no members to XDataChargeItem_UI and only gives it a separate class name.
 */
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
    public class XDataMonthCardItem_UI : XDataChargeItem_UI
    {

    }
}
