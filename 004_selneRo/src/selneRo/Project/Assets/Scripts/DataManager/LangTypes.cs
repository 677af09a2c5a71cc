namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// Result codes of server answers, by the text id each shows (0: success).
    /// </summary>
    public enum LangTypes
    {
        LANG_0000 = 0,
    }
}
