/*
 * Shows text in an NGUI label with small atlas icons placed inside it. ShowGraphicText scans the
 * text for the SpecialTagDefine tags, swaps each for spaces about as wide as its sprite, prints
 * the result into the label, then adds one UISprite child per tag at the position of its spaces.
 * Icon positions come from the static vertex and index caches that ProcessShowText fills;
 * GetCharPositionByIndex and GetLineNumByIndex read them, so ProcessShowText must run on the same
 * text first. The caches are shared by every instance, so each call overwrites the previous
 * layout.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 该脚本的作用是：为了系统富文本添加新功能 (若要添加和修改都在此脚本进行修改)
/// </summary>
public class MixGraphicText : MonoBehaviour 
{
    private UILabel mLabel;
    /// <summary>
    /// Set from XDataMixGraphicText in Awake; while it is null, ShowGraphicText does nothing.
    /// </summary>
    private UIAtlas mAtlas;

    /// <summary>
    /// Filled by ProcessShowText: mTempVerts holds two vertices per printed character, and
    /// mTempIndices holds that character's index in the unwrapped text.
    /// </summary>
    private static BetterList<Vector3> mTempVerts = new BetterList<Vector3>();
    private static BetterList<int> mTempIndices = new BetterList<int>();

    /// <summary>
    /// 添加的特殊标签  需要什么对应添加字段
    /// </summary>
    private static string[] mSpecialTagArray = new string[] { SpecialTagDefine.LittleDiamond, SpecialTagDefine.LittleCoin,
        SpecialTagDefine.LitttleCrystal};

    private void Awake()
    {
        XDataMixGraphicText data = this.GetComponent<XDataMixGraphicText>();
        if (data != null)
        {
            this.enabled = data.enabled;
            mAtlas = data.atlas;
        }
    }

    /// <summary>
    /// 显示带图标的文字
    /// </summary>
    public void ShowGraphicText(UILabel label, string txt)
    {
        if (label == null || mAtlas == null || string.IsNullOrEmpty(txt))
        {
            return;
        }

        mLabel = label;

        if (mSpecialTagArray != null)
        {
            ProcessOriginText(txt, mAtlas, mLabel);
        }
    }

    /// <summary>
    /// 根据特殊标签解析出特殊的字符串，并替换成空格，然后显示文本以及相应的特殊符号到正确位置
    /// 
    /// 对lable设置文本等需在此方法之后进行
    /// </summary>
    private void ProcessOriginText(string originTxt, UIAtlas atlas, UILabel label)
    {
        if (atlas == null || label == null || string.IsNullOrEmpty(originTxt))
        {
            return;
        }

        string tmpOriginTxt = originTxt;

        List<GraphicParam> symbolList = new List<GraphicParam>();

        // Example: "a#zsb" with an icon 30 wide and font size 20 turns "#zs" at 1 into three
        // spaces, giving "a   b"; the symbol keeps index 1 and the scan goes on at 4. Indices are
        // taken after earlier swaps, so they match the final text, and length is reread because a
        // swap can change it.
        int index = 0;
        int length = tmpOriginTxt.Length;
        while (index < length)
        {
            GraphicParam param = MixGraphicText.GetGraphicParam(tmpOriginTxt, index);
            if (param.index >= 0)
            {
                symbolList.Add(param);

                //添加特殊符号并显示到文本特定位置
                string specialString = param.specialString;

                string addSpace = MixGraphicText.GetSpaceOfGraphicString(mAtlas, label, specialString);

                tmpOriginTxt = tmpOriginTxt.Remove(index, specialString.Length);
                tmpOriginTxt = tmpOriginTxt.Insert(index, addSpace);

                // When the sprite has no width, the tag is removed with no spaces and index stays
                // put, so the character that moved into its place is checked next.
                index = index + addSpace.Length;
                length = tmpOriginTxt.Length;
            }
            else
            {
                ++index;
            }
        }

        // The label text and caches must be updated before ShowGraphic places icons from them.
        ProcessShowText(label, tmpOriginTxt);

        ShowGraphic(symbolList, mAtlas, label, tmpOriginTxt);
    }

    #region "UI显示 贴图"

    /// <summary>
    /// 显示贴图组
    /// </summary>
    private void ShowGraphic(List<GraphicParam> list, UIAtlas atlas, UILabel label, string showTxt)
    {
        // The label's children are cleared first, so icons from an earlier call go away even when
        // there is nothing new to show.
        UITools.DestroyImmediateChildren(label.cachedTransform);
        if (list == null || list.Count == 0 || atlas == null)
        {
            return;
        }
        for (int i = 0, max = list.Count; i < max; ++i)
        {
            GraphicParam param = list[i];

            string spriteName = MixGraphicText.GetGraphicName(param.specialString);
            UISprite icon = MixGraphicText.CreateGraphicIcon(label.cachedGameObject, spriteName, mAtlas);
            if (icon != null)
            {
                icon.transform.localPosition = MixGraphicText.GetGraphicIconPosition(label, showTxt, param.index, icon);
            }
        }
    }

    #endregion

    #region "内部工具"

    /// <summary>
    /// 替换特殊标签，将符号统一化
    /// </summary>
    public struct GraphicParam
    {
        /// <summary>
        /// Position of the tag in the text, or -1 when nothing matched.
        /// </summary>
        public int index;
        public string specialString;

        public GraphicParam(int index, string specialString)
        {
            this.index = index;
            this.specialString = specialString;
        }
    }

    /// <summary>
    /// 通过字符串内容获取子字符串(GraphicParam)开始位置
    /// </summary>
    /// <param name="content">字符串内容</param>
    /// <param name="startIndex">查询子字符串开始索引</param>
    /// <returns></returns>
    public static GraphicParam GetGraphicParam(string content, int startIndex)
    {
        //注！不能使用正则 涉及到转义参考startIndex的问题！！

        if (string.IsNullOrEmpty(content) || startIndex >= content.Length)
        {
            return new GraphicParam(-1, string.Empty);
        }

        // Only a tag starting exactly at startIndex matches; tags are tried in array order and the
        // first full match wins.
        for (int i = 0, imax = mSpecialTagArray.Length; i < imax; i++)
        {
            string specialTag = mSpecialTagArray[i];
            int specialTagLength = specialTag.Length;
            //计算查询开始位置加标记长度是否会超过字符串总长
            if (startIndex + specialTagLength <= content.Length)
            {
                string subStr = content.Substring(startIndex, specialTagLength);
                if (subStr == specialTag)
                {
                    return new GraphicParam(startIndex, specialTag);
                }
           }
        }

        return new GraphicParam(-1, string.Empty);
    }

    /// <summary>
    /// 计算图标应该放置的位置 --- 修改成替换位转换成X空格 计算位置
    /// </summary>
    /// <param name="label"></param>
    /// <param name="msg"></param>
    /// <param name="specialIndex"></param>
    /// <param name="icon"></param>
    /// <returns></returns>
    public static Vector3 GetGraphicIconPosition(UILabel label, string msg, int specialIndex, UIWidget icon)
    {
        if (label == null || icon == null)
        {
            return Vector3.zero;
        }

        Vector3 charPosition = GetCharPositionByIndex(specialIndex);

        // Shifts from print space to the icon's centre. Example: char x 40, label width 200, icon
        // width 30 and font size 20 give 40 - 100 + 15 - 10 = -55; each half uses integer
        // division.
        charPosition.x = charPosition.x - label.width / 2 + icon.width / 2 - label.fontSize / 2;

        charPosition.y = GetYPosition(label, icon, msg, specialIndex);

        return charPosition;
    }

    /// <summary>
    /// 根据特殊字符串所在的下标，计算出改行上图标的见居中位置
    /// </summary>
    /// <param name="label"></param>
    /// <param name="widget"></param>
    /// <param name="msg"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    public static float GetYPosition(UILabel label, UIWidget widget, string msg, int index)
    {
        float yPosition = 0;
        if (label == null || widget == null)
        {
            return 0;
        }

        UIWidget.Pivot pivot = label.pivot;
        // spacingY is used only in the Center case below; the top case uses effectiveSpacingY.
        int yInterval = label.spacingY;
        if (pivot == UIWidget.Pivot.TopLeft || pivot == UIWidget.Pivot.Top || pivot == UIWidget.Pivot.TopRight)
        {
            // With top pivots, the value is minus twice the icon height on the first line, moved
            // down by one line height for each later line.
            int specialLine = GetLineNumByIndex(label, msg, index);
            yPosition = widget.height * -2 - Mathf.Max(specialLine - 1, 0) * (label.fontSize + label.effectiveSpacingY);
        }
        else if (pivot == UIWidget.Pivot.Center)
        {
            int allLine = UITools.GetLabelPrintLineNum(label);
            int specialLine = GetLineNumByIndex(label, msg, index);
            yPosition = ((allLine + 1) * 0.5f - specialLine) * widget.height + yInterval * 0.5f;
        }
        else if (pivot == UIWidget.Pivot.BottomLeft || pivot == UIWidget.Pivot.Bottom ||
            pivot == UIWidget.Pivot.BottomRight)
        {
            yPosition = 0;
        }

        return yPosition;
    }

    /// <summary>
    /// 根据msg获取特殊字符串所在的行数，行数从1开始
    /// </summary>
    /// <param name="label"></param>
    /// <param name="msg"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    public static int GetLineNumByIndex(UILabel label, string msg, int index)
    {
        if (label == null)
        {
            return 0;
        }

        // Pushes the label's settings into NGUIText and reprocesses its text; the position caches
        // themselves come from the last ProcessShowText.
        label.UpdateNGUIText();
        label.ProcessText();

        if (index < msg.Length)
        {
            Vector2 position = GetCharPositionByIndex(index);

            float originHeight = label.fontSize + label.effectiveSpacingY;
            if (originHeight > 0)
            {
                int line = Mathf.CeilToInt(Mathf.Abs(position.y) / originHeight);
                return line;
            }
        }

        return 0;
    }

    /// <summary>
    /// 用来刷新label上的NGUIText.s_vertex, s_indices位置信息
    /// </summary>
    /// <param name="label"></param>
    /// <param name="text"></param>
    public static void ProcessShowText(UILabel label, string text)
    {
        //设置Label文本 且调用ProcessText方法 将在UpdateNGUIText中推入相应属性编辑
        label.text = text;
        // Loads this label's font settings into the shared NGUIText state that WrapText and
        // PrintExactCharacterPositions use.
        label.UpdateNGUIText();
        NGUIText.Update(false);
        //刷新后UILabel的矩形范围也发生变化
        NGUIText.rectHeight = 1000000;

        string final = string.Empty;
        mTempVerts.Clear();
        mTempIndices.Clear();
        //调用WrapText方法将文本行数及其他的调整box size 将会影响NGUIText.s_vertex
        NGUIText.WrapText(text, out final, false);

        NGUIText.PrintExactCharacterPositions(final, mTempVerts, mTempIndices);

        // The printed indices count in the wrapped text; a line break that the wrap put in has no
        // character of its own in the text, so the indices after it move back by one.
        for (int j = 0, k = 0, shift = 0; j < final.Length && k < mTempIndices.size; ++j)
        {
            // Example: "abcd" wrapped as "ab\ncd" has 'c' at text index 2, which is neither a
            // space nor a line break, so shift becomes 1 and 'c' at wrapped index 3 is stored as
            // 2. When the wrap replaced a space, as in "ab cd", nothing shifts.
            if (final[j] == '\n' && (j - shift >= text.Length || (text[j - shift] != '\n' && text[j - shift] != ' ')))
            {
                ++shift;
            }
            else if (mTempIndices[k] == j)
            {
                mTempIndices[k++] = j - shift;
            }
        }
    }

    /// <summary>
    /// 根据一个文本在当前box内的位置获取它的坐标
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public static Vector3 GetCharPositionByIndex(int index)
    {
        Vector3[] otherTemp = mTempVerts.ToArray();
        // Only printed characters are in the cache (no line breaks or colour markup): each has two
        // vertices, the first one its position, and its index in the text. The first one at or after
        // the index is taken; returns zero when there is none.
        for (int i = 0; i < mTempIndices.size; ++i)
        {
            if (mTempIndices[i] >= index && otherTemp != null && otherTemp.Length > (i * 2))
            {
                return otherTemp[i * 2];
            }
        }

        return new Vector3(0, 0, 0);
    }

    #endregion

    #region "图标"
    /// <summary>
    /// 根据特殊标签 获取显示显示字符串
    /// </summary>
    public static string GetSpaceOfGraphicString(UIAtlas atlas, UILabel label, string graphicString)
    {
        if (label == null)
        {
            return string.Empty;
        }

        // A sprite missing from the atlas or an unknown tag gives width 0, and so an empty string.
        int iconWidth = MixGraphicText.GetIconWidth(atlas, MixGraphicText.GetGraphicName(graphicString));

        return MixGraphicText.GetReplaceSpaceString(iconWidth, label.fontSize);
    }

    /// <summary>
    /// 获取单独使用的图标的宽度
    /// </summary>
    public static int GetIconWidth(UIAtlas atlas, string spriteName)
    {
        if (atlas == null || string.IsNullOrEmpty(spriteName))
        {
            return 0;
        }

        UISpriteData spr = atlas.GetSprite(spriteName);

        if (spr != null)
        {
            return spr.width;
        }

        return 0;
    }

    /// <summary>
    /// 添加贴图，图集获取贴图方式
    /// </summary>
    /// <param name="root"></param>
    /// <returns></returns>
    public static UISprite CreateGraphicIcon(GameObject root, string spriteName, UIAtlas atlas)
    {
        if (root == null || atlas == null)
        {
            return null;
        }

        UISprite icon = NGUITools.AddChild<UISprite>(root);
        icon.atlas = atlas;
        icon.spriteName = spriteName;
        // Sizes the sprite to its own pixel size; GetGraphicIconPosition and GetYPosition read
        // that width and height.
        icon.MakePixelPerfect();
        return icon;
    }

    /// <summary>
    /// 添加贴图 创建时使用的传入方式是直接贴图
    /// </summary>
    public static UITexture CreateGraphicIcon(GameObject root, string specialTag)
    {
        if (root == null)
        {
            return null;
        }

        UITexture icon = NGUITools.AddChild<UITexture>(root);
        icon.mainTexture = MixGraphicText.GetGraphicTexture(specialTag);
        icon.MakePixelPerfect();

        return icon;
    }
    #endregion

    #region "修改"

    /// <summary>
    /// 通过标记获取图标图集中的Name
    /// </summary>
    public static string GetGraphicName(string specialString)
    {
        // Any other string maps to an empty name, which GetIconWidth turns into width 0.
        switch (specialString)
        {
            case SpecialTagDefine.LittleDiamond:
                return "Icon_crystal";

            case SpecialTagDefine.LittleCoin:
                return "Icon_coin";

            case SpecialTagDefine.LitttleCrystal:
                return "Icon_NewCrystal";

        }

        return string.Empty;
    }

    /// <summary>
    /// 获取贴图
    /// </summary>
    public static Texture2D GetGraphicTexture(string specialString)
    {
        return null;
    }

    #endregion

    #region "字符串替换"

    /// <summary>
    /// 根据告诉显示长度获取替换空格的数量
    /// </summary>
    /// <param name="graphicWidth">图标宽度</param>
    /// <param name="fontSize">字体大小</param>
    /// <returns></returns>
    public static string GetReplaceSpaceString(int graphicWidth, int fontSize)
    {
        string spaceString = string.Empty;
        if (fontSize > 0)
        {
            // Two spaces per whole font size in the icon width, plus one more when there is a
            // remainder. Example: width 30 and font 20 give floor 1 and ceil 2, so three spaces;
            // width 40 gives four; width 0, or a font size of 0 or less, gives none.
            int largerNum = Mathf.FloorToInt(graphicWidth * 1.0f / fontSize);
            int smallerNum = Mathf.CeilToInt(graphicWidth * 1.0f / fontSize);

            for (int i = 0; i < largerNum; i++)
            {
                spaceString += "  ";
            }
            if (smallerNum > largerNum)
            {
                spaceString += " ";
            }
        }

        return spaceString;
    }

    #endregion
}
