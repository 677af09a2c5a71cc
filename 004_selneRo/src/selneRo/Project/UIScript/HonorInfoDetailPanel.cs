/*
 * Declares a panel type with no members beyond those of NGUIBasePanel.
 */
using UnityEngine;
using selneRo.GameLogic.Others.HonorSystem;


namespace selneRo.Project.UIScript
{
    public class HonorInfoDetailPanel : NGUIBasePanel
    {
    }
}
