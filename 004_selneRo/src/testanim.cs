/*
 * Plays a randomly numbered variant of an animation on the BasicAnimationController, cross-fades
 * to another random variant every looptime seconds, and holds the object at the origin with a
 * fixed rotation.
 */
using UnityEngine;
using galvaTra.GameObjectController.AnimationController;

public class testanim : MonoBehaviour
{

	public string strname = "battlestand";
	public float looptime = 3;
	public int count = 3;
	private BasicAnimationController controller = null;

	/// <summary>
	/// This field hides UnityEngine.Time inside the class, so the frame delta below is read by its
	/// full name.
	/// </summary>
	float Time = 0;

	// Use this for initialization
	void Start ()
	{
		controller = this.gameObject.GetComponent<BasicAnimationController> ();

		if (null != controller)
		{
			// Names have the form strname_N with N from 1 to count: Random.Range(1, 1000) gives 1
			// to 999, so 7 % 3 + 1 = 2 gives battlestand_2.
			string str = string.Format ("{1}_{0}", Random.Range (1, 1000) % count + 1, strname);
			controller.Play (str,false);
		}
	}

	// Update is called once per frame
	void Update ()
	{
		if (null == controller)
		{
			return;
		}
		Time += UnityEngine.Time.deltaTime;

		this.gameObject.transform.position = Vector3.zero;
		this.gameObject.transform.rotation = Quaternion.EulerRotation (0, -160f, 0);

		if (Time > looptime)
		{
			string str = string.Format ("{1}_{0}", Random.Range (1, 1000) % count + 1, strname);
			controller.CrossFade (str);
			Time = 0;
		}
	}
}
