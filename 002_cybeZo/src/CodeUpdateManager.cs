/*
 * Loads game code at startup and attaches MonoBehaviour types to GameObjects by name. The first
 * CodeUpdateManager instance starts UpdateNewCode, which fills typeList from assemblies loaded out
 * of two TextAsset resources, or from already loaded assemblies when LocalCodeForDebug is set.
 * Calls to bind made before that finishes are queued in dic and replayed once completed is set;
 * later calls add the component directly.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

public class CodeUpdateManager :SingletonMonoBehavior<CodeUpdateManager>
{

	/// <summary>
	/// Maps a type name to its MonoBehaviour type; the first type registered under a name wins.
	/// </summary>
	private Dictionary<string, Type> typeList;

	public bool LocalCodeForDebug = false;
	bool completed = false;

	int count = 0;
	Type type_mono = typeof(MonoBehaviour);

	protected new virtual void Awake ()
	{
		base.Awake ();
		if (!isExist) {
			this.gameObject.AddComponent<AbMgr.AbResMgr>();
			// Only the surviving singleton starts loading; a duplicate is flagged by base.Awake
			// and destroyed.
			StartCoroutine ("UpdateNewCode");
		}
	}


	void OnDestroy(){


	}
		
	public IEnumerator UpdateNewCode (){
		if (typeList == null) {
			typeList = new Dictionary<string, Type>();
			if (!LocalCodeForDebug) {
				var url = "hssetbundle";
				var www = new WWW (url);
				yield return  www;
				var xGametxt = Resources.Load("xGameImpl",typeof(TextAsset)) as TextAsset;
				var localtxt = Resources.Load("LocalImpl",typeof(TextAsset)) as TextAsset;
				try {
					var assembly = Assembly.Load (xGametxt.bytes);

					var types = assembly.GetExportedTypes ();
					SafeAdd (types);

					assembly = Assembly.Load (localtxt.bytes);

					types = assembly.GetExportedTypes ();
					SafeAdd (types);
				} catch (Exception e) {
					Debug.LogError ("error!!!***********"+e.StackTrace);
				}

			} else {


				var currentDomain =  AppDomain.CurrentDomain;
				if (currentDomain == null) {
					Debug.LogError ("currentDomain is null");
				}
				Assembly[] candi = new Assembly[2];
				Assembly[] assemblyInThisDomain = currentDomain.GetAssemblies ();
				foreach (var assembly in assemblyInThisDomain) {
					if (assembly != null) {
						var aname = assembly.GetName ().Name;
						if (aname == "xGame") {
							candi [0] = assembly;
						} else if (aname == "Assembly-CSharp") {
							candi [1] = assembly;
										
						}
					}
				
				}

				// Index order fixes priority: xGame types are added before Assembly-CSharp types
				// of the same name.
				for (int i = 0; i < 2; i++) {
					if (candi [i] == null) {
						continue;
					}
					Type[] types = candi [i].GetTypes ();
					SafeAdd (types);
				}

			}
		}
		completed = true;
		if (dic.Count != 0) {
			foreach (var item in dic.Keys) {
				foreach (var item2 in dic[item]) {
					// Every queued name drops its first five characters before lookup, as in bind,
					// and the indexer throws if the rest is not in typeList.
					item2.AddComponent (typeList [item.Substring(5)]);
				}
			}
			dic.Clear ();
		}

		yield break;
	}
	void SafeAdd(Type[] types){
		for (int i = 0; i < types.Length; i++) {
			var type = types [i];
			var t = type.Name[0];
			// Names starting with '<', '$' or '_' are skipped, as are non-MonoBehaviour types and
			// names already present.
			if (t != '<' && t != '$' && t != '_' && IsMonoBehavior (type) &&
				!typeList.ContainsKey (type.Name)) {
				typeList.Add (type.Name, type);
			}
		}
	}
	bool IsMonoBehavior(Type type){
		if (type.IsSubclassOf(type_mono)) {
			return true;
		}
		return false;
	}
	Dictionary<string,List<GameObject>> dic = new Dictionary<string, List<GameObject>>();
	public void bind(string typeName,GameObject obj){
		if (!completed) {
			addBindTask (typeName, obj);
		} else {
			// The component is added only if the object lacks it; the replay in UpdateNewCode does
			// not check this.
			if (obj.GetComponent (typeList [typeName.Substring (5)]) == null) {
				obj.AddComponent (typeList [typeName.Substring (5)]);	
			}
		}

	}
	void addBindTask(string typeName,GameObject obj){
		if (dic.ContainsKey (typeName)) {
			dic [typeName].Add (obj);
		} else {
			var ls = new List<GameObject> ();
			ls.Add (obj);
			dic.Add (typeName, ls);
		}

	}
}

public class SingletonMonoBehavior<T>: MonoBehaviour where T:class
{
	protected bool isExist = false;
	public static T Instance { get; private set; }


	/// <summary>
	/// The first instance becomes Instance and survives scene loads; any later one sets isExist and
	/// destroys its own GameObject.
	/// </summary>
	public virtual void Awake()
	{
		if (Instance == null)
		{
			Instance = this as T;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			isExist = true;
			Destroy(gameObject);
		}
	}
}
