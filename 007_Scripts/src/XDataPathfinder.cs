/*
 * Inspector data for a tile-based pathfinder: tile size, height and climb limits, heuristic
 * weight, map corners, tag lists and editor drawing switches. Awake binds the runtime type name
 * and GameObject through the CodeUpdateManager singleton.
 */
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class XDataPathfinder : MonoBehaviour {

	public float Tilesize = 1;
	public float MaxFalldownHeight;
	public float ClimbLimit;
	/// <summary>
	/// By default the vertical band spans 150 units, from -50 up to 100.
	/// </summary>
	public float HighestPoint = 100;
	public float LowestPoint = -50;
	public int HeuristicAggression;
	public Vector2 MapStartPosition;
	public Vector2 MapEndPosition;
	public List<string> DisallowedTags;
	public List<string> IgnoreTags;
    public List<string> GrassTags;
    public List<string> BossTags;
    public List<string> TowerTags;
	public bool DrawMapInEditor;
    public bool DrawGrassInEditor;
	public bool MoveDiagonal = true;

    void Awake()
    {
        string CodeClassName = this.GetType().Name;

        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(CodeClassName, this.gameObject);
    }

    // Use this for initialization
    void Start()
    {
    }
}
