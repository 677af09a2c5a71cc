// Stand-in for NGUI: members the broadcast panel calls that the other stand-in files lack
// (the game's own additions to UILabel).
using UnityEngine;

public partial class UILabel
{
	/// <summary>Lines the whole text wraps into at this label's width, whatever its height.</summary>
	public int Label_TotalLineNum()
	{
		UpdateNGUIText();
		NGUIText.rectHeight = 1000000;
		NGUIText.maxLines = 0;
		string final;
		NGUIText.WrapText(text, out final, false);
		return string.IsNullOrEmpty(final) ? 0 : final.Split('\n').Length;
	}

	/// <summary>Height of one printed line: the font size and the line spacing.</summary>
	public float Label_HeightPerLine()
	{
		UpdateNGUIText();
		NGUIText.Update(false);
		return NGUIText.finalLineHeight;
	}
}
