/*
 * Each time this component is enabled, it activates the listed objects. After DestroyTime seconds
 * it deactivates them again, skipping null entries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DestroyThisThimed : MonoBehaviour
{
    public float DestroyTime = 1;
    public List<GameObject> ObjList=new List<GameObject>();

    float CurEnableTime;
    // Use this for initialization
    void Start()
    {
        CurEnableTime = DestroyTime;
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnEnable()
    {
        for (int i = 0; i < ObjList.Count;i++ )
        {
            if(null!=ObjList[i])
                ObjList[i].SetActive(true);
        }
        // The duration is read when the component is enabled, so later edits to DestroyTime apply
        // to the next enable.
        CurEnableTime = DestroyTime;
        StartCoroutine(DelayDisable());
    }

    IEnumerator DelayDisable()
    {
        yield return new WaitForSeconds(CurEnableTime);
        for(int i=0;i <ObjList.Count;i++)
        {
            if(null!=ObjList[i])
                ObjList[i].SetActive(false);
        }
    }

}
