/*
 * An input panel with one or two text fields, a title and a subtitle. The Show overloads set the
 * texts, the character limits and a submit callback; the two-input overload also turns on the
 * second field. On submit, the field values are copied into the static InputContent array, and the
 * callback, which takes no arguments, must read them from there. While typing, each limit is
 * recalculated so that every character whose UTF-16 value is above 255 counts twice. Hide, the
 * return button and the Escape key all close the panel and clear the callback and the first field.
 */
using UnityEngine;
using System.Text;
using selneRo.GameLogic.UILogic;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// 输入面板 - （显示、隐藏），（输入框事件和特殊值的交互），（显示参数界面：标题、描述、密码）
    /// </summary>
    public class InputPanel : NGUIBasePanel
    {
        public delegate void SubmitHandler();

        /// <summary>
        /// The callback is replaced on each Show and set to null in Hide, so only the most recent
        /// caller receives the submit.
        /// </summary>
        public event SubmitHandler mCallBack;
        public const int INPUT_COUNT = 2;
        /// <summary>
        /// Holds the base limit for each input: index 0 for Input and index 1 for mInput2.
        /// </summary>
        int[] CharLimit = new int[INPUT_COUNT];
        #region FollowEditor

        /// <summary>
        /// 输入服游戏界面标题
        /// </summary>
        public UILabel Title;
        /// <summary>
        /// 输入服游戏界面子标题
        /// </summary>
        public UILabel SubTitle;
        /// <summary>
        /// 服名输入框
        /// </summary>        
        public UIInput Input;

        /// <summary>
        /// 共享房间密码
        /// </summary>
        public string roomPw;

        /// <summary>
        /// 输入房间号
        /// </summary>
        public string into_roomPw;

        #endregion
        /// <summary>
        /// Static, so it points to the Input of whichever instance initialized last.
        /// </summary>
        public static UIInput CurrentInput = null;
        /// <summary>
        /// Shared by all instances. Index 1 is written only when the second input is enabled, so it
        /// keeps its old value after a single-input submit.
        /// </summary>
        static string[] mInputContents = new string[INPUT_COUNT];
        public static string[] InputContent { get { return mInputContents; } }

        #region FollowEditor
        UILabel mTitle2Lb;
        UILabel mSubTitle2Lb;
        UIInput mInput2;
        UIWidget bg;
        GameObject mInput2Tag;

        bool mInput2Enabled;
        #endregion
        /// <summary>
        /// Hides the base Show rather than overriding it, so this version runs only when the call
        /// is made through an InputPanel reference.
        /// </summary>
        public new void Show()
        {
            base.Show();
            ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);
        }
        /// <summary>
        /// Selects the first input and sets its limit, then turns the second input off, so later
        /// submits fill only index 0.
        /// </summary>
        public void Show(string strTitle, string strSubTitle, int charLimit, SubmitHandler callback, float alpha = 1f)
        {
            ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);
            if (null != Title)
            {
                Title.text = strTitle;
            }
            if (null != SubTitle)
            {
                SubTitle.text = strSubTitle;
            }
            mCallBack = callback;
            base.Show();
            if (null != Input)
            {
                Input.isSelected = true;
                CharLimit[0] = charLimit;
                Input.characterLimit = CharLimit[0];
            }
            if (bg)
                bg.alpha = alpha;

            mInput2Enabled = false;
            UITools.SetActive(mInput2Tag, false);
        }

        /// <summary>
        /// Calls the five-argument overload first, so the default text is applied after the
        /// selection and limit set there.
        /// </summary>
        public void Show(string strTitle, string strSubTitle, int charLimit, SubmitHandler callback, float alpha, string defaultText)
        {
            Show(strTitle, strSubTitle, charLimit, callback, alpha);
            if (null != Input)
                Input.value = defaultText;
        }

        /// <summary>
        /// This overload shows both inputs but does not select the first one or register the back
        /// key.
        /// </summary>
        public void Show(string title1, string subTitle1, int charLimit1, string title2, string subTitle2, int charLimit2, SubmitHandler callback, float alpha)
        {
            base.Show();
            if (bg)
                bg.alpha = alpha;
            if (Title)
                Title.text = title1;
            if (SubTitle)
                SubTitle.text = subTitle1;
            if (mTitle2Lb)
                mTitle2Lb.text = title2;
            if (mSubTitle2Lb)
                mSubTitle2Lb.text = subTitle2;

            if (null != Input)
            {
                CharLimit[0] = charLimit1;
                Input.characterLimit = CharLimit[0];
            }
            if (null != mInput2)
            {
                CharLimit[1] = charLimit2;
                mInput2.characterLimit = CharLimit[1];
            }

            mCallBack = callback;

            mInput2Enabled = true;
            UITools.SetActive(mInput2Tag, true);
        }

        #region Event Callback

        /// <summary>
        /// Clicking an input clears both its label and its value before selecting it.
        /// </summary>
        void _OnClickInput(GameObject go)
        {
            UIInput input = go.GetComponent<UIInput>();
            if (input != null && input.label != null)
            {
                input.label.text = string.Empty;
                input.value = string.Empty;
                input.isSelected = true;
            }
        }

        void _OnSubmitInput()
        {
            if (null != Input)
            {
                mInputContents[0] = Input.value;
            }
            if (mInput2Enabled && null != mInput2)
            {
                mInputContents[1] = mInput2.value;
            }
            if (mCallBack != null)
                mCallBack();
        }

        /// <summary>
        /// Both limits are recalculated whenever either field changes.
        /// </summary>
        void _OnChangedValue()
        {
            SetInputCharacterLimit(Input, CharLimit[0]);
            SetInputCharacterLimit(mInput2, CharLimit[1]);
        }

        /// <summary>
        /// Each wide character counts as two. For example, with maxLimit 8 and 3 wide characters,
        /// the limit becomes 16 - 3 = 13, which allows those 3 plus 10 narrow ones. Text made only
        /// of wide characters can reach 8, because n characters fit only while n ≤ 16 - n.
        /// </summary>
        void SetInputCharacterLimit(UIInput input, int maxLimit)
        {
            if (input != null)
            {
                string text = input.value;
                int res = GetChineseCount(text);
                input.characterLimit = 2 * maxLimit - res;
            }
        }
        #endregion

        #region Initialize

        protected override void Initialize()
        {
            _InitComponent();
        }

        void _InitComponent()
        {
            Transform Root = base.transform;

            UIHelper.CheckComponent(Title);
            UIHelper.CheckComponent(SubTitle);
            UIHelper.CheckComponent(Input);
            CurrentInput = Input;
            roomPw = UIStringHelper.GetUIStringInfo(537);
            into_roomPw = UIStringHelper.GetUIStringInfo(536);

            bg = Root.Find("Bg").GetComponent<UIWidget>();

            // The delegate looks up the method by its name as a string, so renaming _OnSubmitInput
            // breaks submit without a compile error. Both inputs share this delegate.
            EventDelegate submitInput = new EventDelegate();//并入新的委托对象
            submitInput.Set(this, "_OnSubmitInput");//参数([this]脚本，_OnSubmitInput方法)
            InitInputState(Input, "", submitInput, UIInput.KeyboardType.Default, _OnClickInput);
            InitInputState(mInput2, "", submitInput, UIInput.KeyboardType.Default, _OnClickInput);

            GameObject objReturn = Root.Find("ReturnButton/Button_Return").gameObject;//按键本身
            if (null != objReturn)
            {
                UIEventListener.Get(objReturn).onClick = _OnClickReturn;
            }

            EventDelegate.Add(Input.onChange, _OnChangedValue);
            EventDelegate.Add(mInput2.onChange, _OnChangedValue);
        }

        void InitInputState(UIInput input, string defaultText, EventDelegate submit, UIInput.KeyboardType keyboard, UIEventListener.VoidDelegate onClick)
        {
            if (null != input)
            {
                if (input.label != null)
                    input.label.text = defaultText;
                input.keyboardType = keyboard;
                input.onSubmit.Add(submit);
                if (null != onClick)
                {
                    UIEventListener inputItemEvent = UIEventListener.Get(input.gameObject);
                    inputItemEvent.onClick = onClick;
                }
            }
        }

        void _OnClickReturn(GameObject go)
        {
            Hide();
        }

        #endregion

        /// <summary>
        /// Clears the callback and resets the first input's value, validation, keyboard and limit.
        /// The second input is not reset here.
        /// </summary>
        public override bool Hide()
        {
            ThirdPtfMgr.Instance.ResetKeyCheck(GetInstanceID(), gameObject.name);
            mCallBack = null;

            if (null != Input)
            {
                Input.value = string.Empty;
                Input.validation = UIInput.Validation.None;
                Input.keyboardType = UIInput.KeyboardType.Default;
                Input.characterLimit = 0;
            }
            return base.Hide();
        }

        /// <summary>
        /// The Escape key closes the panel only when the platform manager reports back-key support
        /// for this instance's id.
        /// </summary>
        void Update()
        {
            if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()) && UnityEngine.Input.GetKeyUp(KeyCode.Escape))
            {
                _OnClickReturn(null);
            }           
        }

        /// <summary>
        /// Encoding.Unicode is UTF-16 little-endian, so each odd byte is the high byte of a code
        /// unit. A non-zero high byte means a value above 255. For example, U+4E2D gives the bytes
        /// 2D 4E and counts as 1, while "ab" gives 0.
        /// </summary>
        public static int GetChineseCount(string str)
        {
            int count = 0;
            byte[] array_text = System.Text.Encoding.Unicode.GetBytes(str);
            for (int index = 0; index < array_text.Length; index++)
            {
                if (index % 2 == 1)
                {
                    if (array_text[index] > 0)
                    {
                        count++;
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// Copies the editor-set references from XDataInputPanel before base.Awake, so that they
        /// are already in place when initialization uses them.
        /// </summary>
        protected override void Awake()
        {
            XDataInputPanel data = GetComponent<XDataInputPanel>();
            if (null != data)
            {
                this.enabled = data.enabled;
                this.Title = data.Title;
                this.SubTitle = data.SubTitle;
                this.Input = data.Input;
                this.mInput2Tag = data.input2Tag;
                this.mTitle2Lb = data.title2;
                this.mSubTitle2Lb = data.subTitle2;
                this.mInput2 = data.input2;
            }
            base.Awake();
        }
    }
}
