namespace selneRo.Project.Assets.Scripts.UIDataManager
{
    /// <summary>
    /// The folders of interface textures; a texture of a type loads from Texture/&lt;type name&gt;/.
    /// </summary>
    public enum TextureResType
    {
        COMMON,
        CommonIcon,
        ICON,
        CARD,
        CHARGE,
        GEM_PAGE,
        HEADITEM,
        HERO,
        HeroItemIcon,
        LEAGUE,
        OTHER_I,
        STORE_TEXTURE,
    }
}
