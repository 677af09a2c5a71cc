namespace selneRo.Project.Helper
{
    /// <summary>
    /// Loads the UI prefab a path names (e.g. an entry of UIPrefabManager.UIDefine).
    /// </summary>
    public static class UIPathHelper
    {
        public static UnityEngine.Object LoadUI(this string path)
        {
            return cybeZo.FS.LoadUI(path, typeof(UnityEngine.GameObject));
        }
    }
}
