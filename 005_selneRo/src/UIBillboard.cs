/*
 * Each LateUpdate copies the main camera's rotation onto this transform. If no main camera existed
 * at Start, LateUpdate keeps looking one up and only starts copying on a later frame after it
 * finds it.
 */
using UnityEngine;

public class UIBillboard : MonoBehaviour {

    private Transform cameraTarget;
    private Transform cacheTrans;
    void Start () {
        cacheTrans = transform;
        if(Camera.main != null){
            cameraTarget  = Camera.main.transform;
        }else{
            cameraTarget = null;
        }
    }
	
	void LateUpdate () {
        if(cameraTarget != null){
            cacheTrans.rotation = cameraTarget.rotation;
        }else{
            if(Camera.main != null){
                cameraTarget  = Camera.main.transform;
            }
        }
    }
}
