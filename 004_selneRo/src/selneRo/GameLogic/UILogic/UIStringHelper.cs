using cybeZo;
using UnityEngine;
using selneRo.DataManager.UIString;
using selneRo.Project.Assets.Scripts.DataManager.Error;

namespace selneRo.GameLogic.UILogic
{
    /// <summary>
    /// Texts for the panels: interface strings of the current language and error texts.
    /// </summary>
    public class UIStringHelper
    {
        /// <summary>
        /// The interface text of an id in the current language; empty when the table lacks it.
        /// </summary>
        public static string GetUIStringInfo(int id)
        {
            return TSingleton<UIStringDataManager>.GetInstance().GetString(id);
        }

        /// <summary>
        /// The interface text of a named id of the UI string table.
        /// </summary>
        public static string GetUIStringInfo(ProtoTable.UIStringInfoTable.EIndex id)
        {
            return GetUIStringInfo((int)id);
        }

        public static string GetUIStringInfo(uint id)
        {
            return GetUIStringInfo((int)id);
        }

        /// <summary>
        /// A text from the server: a number is the id of an interface text, anything else is shown as it is.
        /// </summary>
        public static string GetLanguageString(string text)
        {
            int id;
            if (!string.IsNullOrEmpty(text) && int.TryParse(text, out id))
            {
                return GetUIStringInfo(id);
            }
            return text;
        }

        /// <summary>
        /// The server id as it follows a character id, three digits wide.
        /// </summary>
        public static string ServerIDString(int serverId)
        {
            return serverId.ToString("D3");
        }

        /// <summary>
        /// The text of a server error code; empty when the table lacks it.
        /// </summary>
        public static string GetErrorInfo(int errorCode)
        {
            ErrorData errorData;
            if (ErrorManager.GetInstance().GetData(errorCode, out errorData))
            {
                return errorData.ErrorDesc;
            }
            return string.Empty;
        }

        /// <summary>
        /// The text in the colour, in the [rrggbb]text[-] markup of the labels.
        /// </summary>
        public static string FormatColorSting(Color color, string text)
        {
            Color32 c = color;
            return string.Format("[{0:x2}{1:x2}{2:x2}]{3}[-]", c.r, c.g, c.b, text);
        }
    }
}
