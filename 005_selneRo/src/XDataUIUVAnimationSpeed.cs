/*
 * Holds X and Y speed values and binds its game object to CodeUpdateManager during Awake.
 */
using UnityEngine;

public class XDataUIUVAnimationSpeed : MonoBehaviour 
{
    public float SpeedX;
    public float SpeedY;
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
    void Start()
    {
    }
}
