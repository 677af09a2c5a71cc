/*
 * Shows a cooldown slider over the touch joystick while it is held, and turns a fast swipe in the
 * stick's direction into a blink for the player's active hero. Awake copies scale, skill index and
 * slider from a sibling XDataBlinkCD, then _Init subscribes to static EasyTouch events and hides
 * the slider; OnDestroy unsubscribes. Update lowers cdtime every frame and feeds it to the slider.
 * When a drag qualifies and cdtime is below zero, the hero is turned toward the swipe as seen from
 * the camera, a summoner effect is requested and the cooldown restarts.
 */
using UnityEngine;
using System.Collections;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;

//关于手势的用法参考此类
public class BlinkCD : MonoBehaviour {


	Vector3 mLocalScale;
	int BlinkSkillIndex;
	selneRo.Project.Assets.Scripts.Utility.SliderControl CDSlider;
	public float MinDelta = 30f;
	/// <summary>
	/// Cooldown length in seconds; it is also the slider maximum, but only when the slider
	/// component is added here.
	/// </summary>
	float maxCD = 10.0f;

	/// <summary>
	/// Starts at 0 and keeps falling below zero, so any negative value means the blink is ready.
	/// </summary>
	float cdtime;//当前时间
	/// <summary>
	/// These caches are static and shared by every instance.
	/// </summary>
	static Transform _CameraCacheTransform = null;
	static Transform _playerCacheTransform = null;	//缓存英雄Transform
	Gesture _lastGesture;			//缓存上一次触屏手势
	Transform transJoyStick0_AreaSprite = null;		//缓存操摇杆0区域
	private void Awake()
	{
		XDataBlinkCD mCondition = this.GetComponent<XDataBlinkCD>();
		if (null != mCondition)
		{
			this.enabled = mCondition.enabled;
			this.mLocalScale = mCondition.LocalScale;
			this.BlinkSkillIndex = mCondition.BlindSkillIndex;

			CDSlider = mCondition.CDSlider.gameObject.GetComponent<selneRo.Project.Assets.Scripts.Utility.SliderControl>();
			if (null == CDSlider)
			{
				CDSlider = mCondition.CDSlider.gameObject.AddComponent<selneRo.Project.Assets.Scripts.Utility.SliderControl>();
				// An existing slider keeps its own maximum; only a newly added one gets maxCD.
				CDSlider.SetMaxPower(maxCD);
			}
		}
		_Init();
	}

	// Update is called once per frame
	void Update()
	{
		// There is no clamp, so the slider receives ever more negative values while idle.
		cdtime -= Time.deltaTime;
		CDSlider.Power = cdtime;
	}

	public void Show()
	{
		// Activation is deferred to the end of the frame; Hide stops the coroutine, so a touch-up
		// in the same frame cancels the pending show.
		StartCoroutine(delayShow());
	}

	IEnumerator delayShow()
	{
		yield return new WaitForEndOfFrame();
		CDSlider.gameObject.SetActive(true);
	}

	public void Hide()
	{
		CDSlider.gameObject.SetActive(false);
		StopAllCoroutines();//关闭所有的协同工作
	}

	//当前场景卸载之前调用，组织事件的持续传播
	void OnDestroy()
	{
		_RemoveListener();
	}

	#region 采用EasyTouch，此处是关于euiTouch的封装。

	/// <summary>
	///  初始化//
	/// </summary>
	private void _Init()
	{
		_InitComponent();
		_InitListener();
		// Hiding at the end of init keeps the slider invisible until the first qualifying touch.
		Hide();
	}

	/// <summary>
	/// 初始化组件
	/// </summary>
	private void _InitComponent()
	{
		Transform trans = base.transform;
		Transform mContent = trans.Find("Content");
		mContent.localScale = mLocalScale;
		EasyJoystickNGUI.Instance("0").RestrictArea = false;
	}

	/// <summary>
	/// 初始化监听
	/// </summary>
	private void _InitListener()
	{
		EasyTouch.On_TouchDown += On_TouchDown;
		EasyTouch.On_TouchUp += On_TouchUp;
		EasyTouch.On_Drag += On_Drag;
	}

	/// <summary>
	/// 删除监听
	/// </summary>
	private void _RemoveListener()
	{
		EasyTouch.On_TouchDown -= On_TouchDown;
		EasyTouch.On_TouchUp -= On_TouchUp;
		EasyTouch.On_Drag -= On_Drag;
		
	}

	/// <summary>
	/// 请按下按钮
	/// </summary>
	/// <param name="gesture"></param>
	private void On_TouchDown(Gesture gesture)
	{
		//当且仅当摇杆0激活，且打开摇杆0,且虚拟摇杆可视才检测触屏事件
		if(EasyJoystickNGUI.Instance("0").enabled 
			&& EasyJoystickNGUI.Instance("0").isActivated 
			&& EasyJoystickNGUI.Instance("0").virtualJoystick)
		{
			if(transJoyStick0_AreaSprite == null)
			{
				transJoyStick0_AreaSprite = EasyJoystickNGUI.Instance("0").areaTransform;
			}
			if(transJoyStick0_AreaSprite != null)
			{
				this.transform.localPosition = transJoyStick0_AreaSprite.localPosition;
			}
			Show();
		}
	}

	private void On_Drag(Gesture gesture)
	{
		if (transJoyStick0_AreaSprite == null)
		{
			transJoyStick0_AreaSprite = EasyJoystickNGUI.Instance("0").areaTransform;
		}
		if (transJoyStick0_AreaSprite != null)
		{
			this.transform.localPosition = transJoyStick0_AreaSprite.localPosition;
		}
		// The blink needs an expired cooldown, the joystick's own finger, the stick pushed past
		// 0.98, a swipe delta over MinDelta and a swipe under 100 degrees from the stick
		// direction. Example: stick (1,0) and delta (40,10) give a magnitude of about 41.2 > 30
		// and an angle of about 14 degrees, so it fires.
		if (this.cdtime < 0)
		{
			if (EasyJoystickNGUI.Instance("0").virtualJoystick && gesture.fingerIndex == EasyJoystickNGUI.Instance("0").joystickIndex)
			{
				Vector2 js1Value = EasyJoystickNGUI.Instance("0").JoystickValue;
				if (js1Value.magnitude > 0.98f && gesture.deltaPosition.magnitude > MinDelta)
				{
					if (Vector3.Angle(EasyJoystickNGUI.Instance("0").JoystickValue.normalized, gesture.deltaPosition) < 100f)
					{
						this.cdtime = this.maxCD;
						int iAttackActiveHeroID = LevelInfoManager.GetInstance().GetTeamActiveHeroID(LevelInfoManager.GetInstance().PlayerTeamID);
						DynamicCharactor attackActiveHero = DynamicCharactorMgr.GetInstance().FindCharactor(iAttackActiveHeroID);

						if (null == _CameraCacheTransform)
						{
							_CameraCacheTransform = Camera.main.transform;
						}

						// The camera forward is flattened to the XZ plane and the swipe's x and y
						// are mapped to x and z, so swiping up the screen faces the hero the way
						// the camera looks.
						Vector3 cameraForward = _CameraCacheTransform.forward;
						cameraForward.y = 0;

						Quaternion cameraRotation = Quaternion.FromToRotation(Vector3.forward, cameraForward);
						
						Vector3 inputDelta = new Vector3(gesture.deltaPosition.x, 0,gesture.deltaPosition.y);
						Vector3 worldInputDelta = cameraRotation * inputDelta;

						attackActiveHero.transform.forward = worldInputDelta.normalized;
						
						//触发召唤师技能
						SkillParam param = SkillParam.AutoCreate();
						param.raiser = attackActiveHero;
						param.listTarget.Add(attackActiveHero);
						UseHeroSkillHelper.RequestUseSummonerEffect(1, 1501, param);
					}
				}
			}
		}
	}
	/// <summary>
	/// Lifting any touch hides the slider and cancels a pending show.
	/// </summary>
	private void On_TouchUp(Gesture gesture)
	{
		Hide();
	}
	#endregion
}
