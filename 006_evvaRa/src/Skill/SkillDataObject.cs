/*
 * Stores skill models and their per-level records as two serialized lists in a Unity asset, and
 * turns them into ID-keyed maps. CopyToMap and AddToMap first index models by ID, then attach each
 * level record to its model's level list at slot Level-1. They call the filter callback for each
 * model or level they place. Lookups scan the lists linearly, while edits go through
 * SkillDataObjectModifier, which writes the internal lists directly.
 */
using UnityEngine;
using System.Collections.Generic;

namespace evvaRa.Skill
{
	public class SkillDataObject : ScriptableObject
	{
		//Skill
		[HideInInspector]
		[SerializeField]
		internal List<SkillModel> m_listDatas = new List<SkillModel>();
		//SkillLevel
	    [HideInInspector]
		[SerializeField]
		internal List<SkillLevel> m_listLevelDatas = new List<SkillLevel>();
		/// <summary>
		/// The map builders call this with a model and a null level, or with a null model and a
		/// level, just before that item is stored.
		/// </summary>
		public delegate void StrFilterFun(SkillModel id, SkillLevel level);
		public bool HasSkillModel(int id){
			SkillModel temp = GetSkillModel(id);
			return temp != null;
		}

		/// <summary>
		/// Clears the map first, so afterwards it holds only this asset's models; AddToMap does the
		/// same work but keeps existing entries. Level lists are attached to the same SkillModel
		/// instances that m_listDatas holds.
		/// </summary>
		public void CopyToMap(IDictionary<int, SkillModel> map, StrFilterFun fun)
		{
			if (null == map)
				return;
			map.Clear ();

			// When two models share an ID, the first one in the list is kept.
			foreach (SkillModel i in m_listDatas) 
			{
				if (!map.ContainsKey(i.ID)) 
				{
					fun(i, null);
					map.Add(i.ID, i);
				}
			}


			foreach (SkillLevel i in m_listLevelDatas) 
			{
				// Level records whose skill is not in the map are skipped silently; only levels of
				// zero or below are logged.
				if (i.Level > 0 && map.ContainsKey (i.SkillID))
				{
					if(null == map[i.SkillID].m_lstSkillLv)
						map[i.SkillID].m_lstSkillLv = new List<SkillLevel>();

					int nLeft = map[i.SkillID].m_lstSkillLv.Count - i.Level;

					if(nLeft >= 0) //没新开Level
					{
						fun(null, i);
						map[i.SkillID].m_lstSkillLv[i.Level-1] = i;
					}
					else
					{
						// Example: a list of 1 and Level 4 gives nLeft -3, so the loop pads two
						// nulls and Add puts the record at index 3, which is Level-1. A list of 3
						// with Level 2 overwrites index 1 instead.
						while(nLeft < -1)
						{
							map[i.SkillID].m_lstSkillLv.Add(null);
							nLeft++;
						}

						fun(null, i);
						map[i.SkillID].m_lstSkillLv.Add(i);
					}
				}
				else if(i.Level <= 0)
				{
					Debug.LogError(string.Format("SkillLevel error {0} {1}",i.SkillID, i.Level));
				}	

			}

		}

        public void AddToMap(IDictionary<int, SkillModel> map, StrFilterFun fun)
        {
            if (null == map) return;

            foreach (SkillModel i in m_listDatas)
            {
                if (!map.ContainsKey(i.ID))
                {
                    fun(i, null);
                    map.Add(i.ID, i);
                }
            }

            foreach (SkillLevel i in m_listLevelDatas)
            {
                if (i.Level > 0 && map.ContainsKey(i.SkillID))
                {
                    if (null == map[i.SkillID].m_lstSkillLv)
                        map[i.SkillID].m_lstSkillLv = new List<SkillLevel>();

                    int nLeft = map[i.SkillID].m_lstSkillLv.Count - i.Level;

                    if (nLeft >= 0) //没新开Level
                    {
                        fun(null, i);
                        map[i.SkillID].m_lstSkillLv[i.Level - 1] = i;
                    }
                    else
                    {
                        while (nLeft < -1)
                        {
                            map[i.SkillID].m_lstSkillLv.Add(null);
                            nLeft++;
                        }

                        fun(null, i);
                        map[i.SkillID].m_lstSkillLv.Add(i);
                    }
                }
                else if (i.Level <= 0)
                {
                    Debug.LogError(string.Format("SkillLevel error {0} {1}", i.SkillID, i.Level));
                }

            }
        }

		public SkillModel GetSkillModel(int id)
		{
			return m_listDatas.Find((SkillModel data) => { return data.ID == id;});
		}
		
		public SkillLevel GetSkillLevelModel(int id, int level)
		{
			return m_listLevelDatas.Find((SkillLevel leveldata) => {return leveldata.SkillID == id && leveldata.Level == level;});
		}
		
		public bool HasSkillLevelModel(int id, int level){
			
			SkillLevel temp = GetSkillLevelModel(id, level);
			return temp != null;
		}
        public SkillDataObjectModifier GetSkillDataModifier()
        {
            SkillDataObjectModifier dom = new SkillDataObjectModifier();
            if (m_listDatas.Count > 0)
            {
                for (int i = 0; i < m_listDatas.Count; i++)
                {
                    dom.AddSkillModel(this, m_listDatas[i]);
                }
            }
            return dom;
        }
		public  int Counter 
		{
			get{return m_listDatas.Count;}
			set{ 	}
		}
		public int LevelCounter 
		{
			get{return m_listLevelDatas.Count;}
			set{ }
		}
	}
}
