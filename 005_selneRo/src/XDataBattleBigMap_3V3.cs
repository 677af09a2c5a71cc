/*
 * Extends the base battle map with a sight prefab, two colors and a joystick rate, binding in
 * Awake.
 */
using UnityEngine;

public class XDataBattleBigMap_3V3 : XDataBaseBattleMap
{
	public GameObject BattleMapSightPrefab;
	public Color BigDragonColor = new Color(244/255f,1/255f,253/255f);
	public Color LittleDragonColor = new Color(1f, 144 / 255f, 0f / 255f);
	public float joystickRate = 260;
    void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
    }
}
