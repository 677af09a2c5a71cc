/*
 * Provides one shared scene object named "_ScriptRootGO" that other scripts hang singleton
 * components and named child objects on. The object, each component and each child is found or
 * created lazily on first request.
 */
using UnityEngine;

public class ScriptRootGO : MonoBehaviour {
    /// <summary>
    /// Cached across calls; a destroyed Unity object compares equal to null, so a lost root is
    /// looked up again or rebuilt.
    /// </summary>
    static GameObject scriptRoot = null;

    void OnApplicationQuit() {
        Destroy(scriptRoot);
        scriptRoot = null;
    }

    public static GameObject RootGO() {
        if (scriptRoot == null) {
            scriptRoot = GameObject.Find("_ScriptRootGO");

            if (scriptRoot == null) {
                scriptRoot = new GameObject("_ScriptRootGO");
            }
        }

        return scriptRoot;
    }

    public static Transform RootXform() {
        return RootGO().transform;
    }

    public static T GetComponent<T>() where T: Component {
        T t = RootGO().GetComponent<T>();

        if (t == null) {
            t = RootGO().AddComponent<T>();
        }

        return t;
    }

    /// <summary>
    /// Looks up only direct children by name, and creates and parents a new empty object when none
    /// exists.
    /// </summary>
    public static GameObject GetChild(string name) {
        Transform t = RootXform().FindChild(name);

        if (t == null) {
            GameObject g = new GameObject(name);
            g.transform.parent = RootXform();
            return g;
        }
        else {
            return t.gameObject;
        }
    }

    public static T GetChildComponent<T>(string name) where T: Component {
        GameObject g = GetChild(name);
        T t = g.GetComponent<T>();

        if (t == null) {
            t = g.AddComponent<T>();
        }
        return t;
    }
}
