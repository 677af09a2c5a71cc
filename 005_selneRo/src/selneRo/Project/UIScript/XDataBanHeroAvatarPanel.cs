/*
 * Adds no members and inherits everything from XDataSelectHeroAvatarPanel under its own type name.
 */
namespace selneRo.Project.UIScript
{
    using UnityEngine;

    public class XDataBanHeroAvatarPanel : XDataSelectHeroAvatarPanel
    {
    }
}
