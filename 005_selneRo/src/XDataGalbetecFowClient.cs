/*
 * A component with an empty Awake that holds no data.
 */
using UnityEngine;
public class XDataGalbetecFowClient : MonoBehaviour
{ 
    void Awake()
    {
    }
}
