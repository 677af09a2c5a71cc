/*
 * Builds newline-joined text columns for a skill's attribute table from the SkillDescription XML
 * data and UI strings. GetDescParam empties every field, then for each attribute appends its name,
 * its values at levels 1 to 4 and its two add values, each followed by a newline. It then looks up
 * the two add-column headers. Missing description data or a missing attribute list returns with
 * every field empty.
 */
using selneRo.DataManager.Others;
using selneRo.DataManager.UIString;
using cybeZo;

namespace selneRo.Project.UIScript
{
    public class SkillDescHelper
	{
		public struct DescParam
		{
			public string effectNames;
			public string lv1_Values;
			public string lv2_Values;
			public string lv3_Values;
			public string lv4_Values;

			public string add1_Name;
			public string add2_Name;

			public string add1_Values;
			public string add2_Values;
		}

		public static void GetDescParam(int skillID, out DescParam descParam)
		{
			// An out struct must have every field assigned before any return, which these resets
			// guarantee.
			descParam.effectNames = string.Empty;
			descParam.lv1_Values = string.Empty;
			descParam.lv2_Values = string.Empty;
			descParam.lv3_Values = string.Empty;
			descParam.lv4_Values = string.Empty;

			descParam.add1_Values = string.Empty;
			descParam.add2_Values = string.Empty;

			descParam.add1_Name = string.Empty;
			descParam.add2_Name = string.Empty;

			SkillDescData skillDescData = TSingleton<XmlDataManager>.GetInstance().GetXmlData<SkillDescData>(XmlFileName.SkillDescription, skillID);
			if (skillDescData == null)
				return;
			var attrList = skillDescData.AttrDataList;
			if (attrList == null)
				return;


			for (int i = 0; i < attrList.Count; i++)
			{
				int uiStrId = attrList[i].AttrStringID;
				UIStringData uiStrData = null;
				TSingleton<UIStringDataManager>.GetInstance().GetData(uiStrId, ref uiStrData);
				// An attribute whose string id is not found adds no line here, so from then on the
				// name column holds fewer lines than the value columns.
				if (uiStrData != null)
				{
					descParam.effectNames += uiStrData.Content + "\n";
				}

				//lv1
				int level = 1;
				// Example: two attributes whose level-1 values are a and b give "a\nb\n", with a
				// trailing line break.
				descParam.lv1_Values += attrList[i].GetLevelValue(level) + "\n";

				//lv2
				level = 2;
				descParam.lv2_Values += attrList[i].GetLevelValue(level) + "\n";

				//lv3
				level = 3;
				descParam.lv3_Values += attrList[i].GetLevelValue(level) + "\n";

				//lv4
				level = 4;
				descParam.lv4_Values += attrList[i].GetLevelValue(level) + "\n";

				descParam.add1_Values += attrList[i].Add1 + "\n";
				descParam.add2_Values += attrList[i].Add2 + "\n";
			}

			UIStringData add1_name = null;
			// Header ids come from the skill data itself, not from any attribute; an unknown id
			// leaves the header empty.
			TSingleton<UIStringDataManager>.GetInstance().GetData(skillDescData.Add1StringID, ref add1_name);
			if (add1_name != null)
			{
				descParam.add1_Name = add1_name.Content;
			}

			UIStringData add2_name = null;
			TSingleton<UIStringDataManager>.GetInstance().GetData(skillDescData.Add2StringID, ref add2_name);
			if (add2_name != null)
			{
				descParam.add2_Name = add2_name.Content;
			}
		}
	}
}
