/*
 * Edits the internal lists of a SkillDataObject by adding, removing, clearing and enumerating
 * skill models and level records. Adds reject duplicates by ID, or by SkillID and Level, and
 * re-sort the whole list after each insert. Models stay ordered by ID and levels by SkillID then
 * Level.
 */
using System;
using System.Collections.Generic;

namespace evvaRa.Skill
{
	public class SkillDataObjectModifier
	{
		public bool AddSkillModel(SkillDataObject data, SkillModel model)
		{
			if(model == null || null == data)
				return false;
			if(data.HasSkillModel(model.ID))
				return false;
			data.m_listDatas.Add(model);
			// Re-sorting after each add keeps ID order, so positions from GetModelByIndex and
			// GetIndexByID shift when a smaller ID is added.
			data.m_listDatas.Sort((left,right)=>{
				return left.ID.CompareTo(right.ID);});
			return true;
		}
		
		public bool RemoveSkillModel(SkillDataObject data, int id)
		{
			if(null == data)
				return false;
			SkillModel model = data.GetSkillModel(id);
			if(model == null) return false;
			return data.m_listDatas.Remove(model);
		}

        public bool AddSkillLevelModel(SkillDataObject data, SkillLevel level)
		{
			if(data.HasSkillLevelModel(level.SkillID, level.Level))
				return false;
			data.m_listLevelDatas.Add(level);
            data.m_listLevelDatas.Sort((left, right) =>
            {
                int sort;
                sort = left.SkillID.CompareTo(right.SkillID);
                if (sort == 0)
                {
                    sort = left.Level.CompareTo(right.Level);
                }
                return sort;
            });
			return true;
		}

        public bool RemoveSkillLevelModel(SkillDataObject data, int id, int level)
		{
			SkillLevel Level = data.GetSkillLevelModel(id, level);
			if(Level == null) return false;
			return data.m_listLevelDatas.Remove(Level);
		}
		
		/// <summary>
		/// Clears only the models; level records remain until RemoveAlLevel.
		/// </summary>
		public void RemoveAllModel(SkillDataObject data)
		{
			if(null == data)
				return ;
			data.m_listDatas.Clear();
		}
		
		/// <summary>
		/// The iterator body runs lazily, so the null check happens on the first MoveNext, not at
		/// the call.
		/// </summary>
		public IEnumerator<SkillModel> GetModelData(SkillDataObject data)
		{
			if(null == data)
				yield break;
			for(int i = 0;i < data.m_listDatas.Count; ++i)
				yield return data.m_listDatas[i];
		}

        public SkillModel GetModelByIndex(SkillDataObject data, int index)
        {
            if (null == data)
                return null;

            // An index at or past the end returns null instead of throwing.
            return index < data.m_listDatas.Count ? data.m_listDatas[index] : null;
        }

        /// <summary>
        /// Returns a one-based position, or 0 for a null asset or an absent ID; a model at index 2
        /// yields 3.
        /// </summary>
        public int GetIndexByID(int modelID, SkillDataObject data)
        {
            if (null == data)
                return 0;

            for (int i = 0; i < data.m_listDatas.Count; ++i )
            {
                if (data.m_listDatas[i].ID == modelID)
                    return i + 1;
            }

            return 0;
        }
		
		public void RemoveAlLevel(SkillDataObject data)
		{
			if(null == data)
				return;
			data.m_listLevelDatas.Clear();
		}

        public IEnumerator<SkillLevel> GetLevels(SkillDataObject data, int skillID)
		{
			if(null == data)
				yield break;

            for (int i = 0; i < data.m_listLevelDatas.Count; ++i)
            {
                if (data.m_listLevelDatas[i].SkillID == skillID)
                    yield return data.m_listLevelDatas[i];
            }
		}
	}
}
