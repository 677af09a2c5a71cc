/*
 * Caches one script state per path under LuaRoot/. The first request loads the file bytes through
 * FS.LoadLua, decodes them as UTF-8, runs them in a new state and stores that state. Later
 * requests for the same path return the cached state.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using cybeZo.Unilua;


namespace cybeZo.UniluaManager
{
	public class UniluaManager : TSingleton<UniluaManager>, IDisposable
	{
		static string LUA_ROOT = "LuaRoot/";
		private Dictionary<string, selneRoLuaMgr> m_dicStates = new Dictionary<string, selneRoLuaMgr>();
		private bool m_hasException = false;

		public void Dispose()
		{
		}

		public selneRoLuaMgr GetStateFromPackage(string strFileName)
		{
			return GetStateFromPackage(strFileName, "", null, false);
		}

		public selneRoLuaMgr GetStateFromPackage(string strFileName, string modelName, Delegate openFunc = null,
			bool global = false)
		{
			selneRoLuaMgr state = null;
			strFileName = LUA_ROOT + strFileName;

			// The text after the last dot is removed, so "ui/main.lua" becomes the key
			// "LuaRoot/ui/main".
			int dotIndex = strFileName.LastIndexOf('.');
			if (dotIndex > 0)
			{
				strFileName = strFileName.Substring(0, dotIndex);
			}

			if (!m_dicStates.ContainsKey(strFileName))
			{
				//装载文件；
				state = new selneRoLuaMgr();
				var data = FS.LoadLua(strFileName);

				// Missing data or a script error returns null without caching, so a later call
				// tries the load again.
				if (data == null)
				{
					return null;
				}

				try
				{
					state.DoString(Encoding.UTF8.GetString(data));
				}
				catch (Exception exc)
				{
					Debug.LogError(string.Format("Load lua {0} failed {1}", strFileName, exc));
					return null;
				}

				m_dicStates.Add(strFileName, state);
			}
			return m_dicStates[strFileName];
		}

		public bool HasException
		{
			get { return m_hasException; }
		}
	}
}
