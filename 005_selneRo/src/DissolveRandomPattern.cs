/*
 * On wake, offsets _DissolveTex by a random 1–10 on each axis, so copies dissolve in different
 * patterns.
 */
using UnityEngine;

public class DissolveRandomPattern : MonoBehaviour
{   
  void Awake()
  {
    transform.renderer.material.SetTextureOffset ("_DissolveTex", new Vector2(Random.Range(1f, 10f),Random.Range(1f, 10f)));
  }
}
