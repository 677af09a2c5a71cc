/*
 * Debug overlay that records every Unity log message to a per-session file under
 * persistentDataPath/Logs and shows the messages in an in-game console. OnEnable registers
 * HandleLog and opens the writer; HandleLog writes each message to the file and to the in-memory
 * logs list; OnDisable closes the writer and unregisters. OnGUI shows a small log button until it
 * is pressed or the device is shaken, then draws either the GM tools window or the console window,
 * chosen by _bShowLogWindow. Uploading closes the writer, posts each log file to the URL typed
 * into the text field, and then reopens the writer.
 */
using System.Linq;
using System.Collections;
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
public class GM1 : MonoBehaviour
{
    /// <summary>
    /// One captured log entry; only message and type are drawn, and stackTrace is kept alongside
    /// them.
    /// </summary>
    private struct Log
    {
        public string message;
        public string stackTrace;
        public LogType type;
    }

    [SerializeField]
    public KeyCode toggleKey = KeyCode.BackQuote;
	
	[SerializeField]
	public bool shakeToOpen = true;
	
	[SerializeField]
	public float shakeAcceleration = 3f;
	
	[SerializeField]
	public int maxLogs = 10;

	private List<string> mListGM = new List<string>();

	/// <summary>
	/// A centered 240x70 rectangle; on a 1920x1080 screen it starts at x 840, y 420. Screen size is
	/// read only once, when the component is created.
	/// </summary>
	private Rect  mWinRect = new Rect(Screen.width  / 2 - 120, Screen.height / 2 - 120, 240, 70);

    private Vector2 mScroll = Vector2.zero;
    /// <summary>
    /// Upload URL, restored from PlayerPrefs in Awake and saved again each time upload is pressed.
    /// </summary>
    private string strPost = string.Empty;

    /// <summary>
    /// Opened by OnEnable and again at the end of DelayPost, closed by OnDisable and at the start
    /// of DelayPost; HandleLog skips the file while this is null.
    /// </summary>
    private StreamWriter sw;
    private string logPath;

    /// <summary>
    /// Number of files in the log folder, refreshed on enable and after clearing, and shown on the
    /// clear button.
    /// </summary>
    int logCount;

	private bool visible;
	
	public bool restrictLogCount = false;
	
	void DoGMWindow(int windowId)
	{
        GUILayout.BeginVertical();

        GUILayout.BeginHorizontal();

        strPost = GUILayout.TextField(strPost,GUILayout.Width(100));
        GUILayout.Space(5);
        if (GUILayout.Button("上传"))
        {
            string sourceDir = Application.persistentDataPath + "/Logs";
            PlayerPrefs.SetString("strPost", strPost);
            
            // Upload runs as a coroutine so that each request can be awaited across frames.
            StartCoroutine(DelayPost(sourceDir));
        }

        if (GUILayout.Button("刷新"))
        {
            string dir = Application.persistentDataPath + "/Logs";
            // Rebuilds the list of full paths to every file in the log folder.
            mListGM.Clear();
            DirectoryInfo folder = new DirectoryInfo(dir);
            FileInfo[] fi = folder.GetFiles();
            foreach (FileInfo f in fi)
            {
                mListGM.Add(f.FullName);
            }
        }
        if (GUILayout.Button("打开输出窗"))
        {
            _bShowLogWindow = true;
        }

        if (GUILayout.Button("关闭"))
        {
            visible = false;
        }

        // Deletes every file in the log folder. A failed delete is logged and the loop moves on,
        // and afterwards the count is read again.
        if (GUILayout.Button("清空日志(" + logCount + ")"))
        {
            string dir = Application.persistentDataPath + "/Logs";
            DirectoryInfo folder = new DirectoryInfo(dir);
            FileInfo[] fi = folder.GetFiles();
            foreach (FileInfo f in fi)
            {
                try
                {
                    f.Delete();
                }
                catch (Exception e)
                {
                    Debug.LogError(e.Message);
                }
            }
            UpdateLogCount();
        }

        GUILayout.EndHorizontal();
		
		GUILayout.EndVertical();
	}

    void OnGUI()
    {
        // Set again on every GUI pass.
        DevDebug.s_EnableDebug = true;
        // While hidden, only the log button is drawn, in a fixed 200x200 rectangle at (150, 250).
        if (!visible)
        {
            if (GUI.Button(new Rect(150, 250,200,200), "日志"))
            {
                visible = true;
            }
            return;
        }
        if (!_bShowLogWindow)
        {
            GUILayout.BeginHorizontal();
            // Window IDs 0 and 123456 differ, so IMGUI keeps the two windows apart.
            GUILayout.Window(0, mWinRect, DoGMWindow, "GMTools");
            GUILayout.EndHorizontal();
        }
        else
        {
            _windowRect = GUILayout.Window(123456, _windowRect, DrawConsoleWindow, windowTitle);
        }
    }

    void Awake()
    {
        strPost = PlayerPrefs.GetString("strPost");

        string account = PlayerPrefs.GetString("Account");

        // Awake runs before OnEnable, so this path is ready when the writer is opened. Each
        // session gets its own file, named by the account followed by the start time in
        // year-month-day_hour-minute-second form.
        logPath = Application.persistentDataPath + "/Logs/" + account + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + ".txt";
    }

    // Use this for initialization
    void Start()
    {
        // Keeps the overlay and its log writer alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

	public static byte[] ReadFile(string path)
    {
        FileStream fileStream = null;
        try
        {
            // FileShare.None fails while another handle holds the file open for writing, which is
            // why DelayPost closes the writer first. Any failure returns null.
            fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None);
            int nlength = (int)fileStream.Length;
            byte[] fileContents = new byte[nlength];
            fileStream.Read(fileContents, 0, nlength);
            fileStream.Close();
            fileStream.Dispose();

            return fileContents;
        }
        catch (Exception)
        {
            if (fileStream != null)
            {
                fileStream.Close();
                fileStream.Dispose();
            }
        }

        return null;
    }

    IEnumerator DelayPost(string dir)
    {
        // Waits for the end of the frame before touching the files.
        yield return new WaitForEndOfFrame();

        if (sw != null)
        {
            sw.Close();
            sw = null;
        }

        DirectoryInfo folder = new DirectoryInfo(dir);
        FileInfo[] fi = folder.GetFiles();
        // Files are posted one at a time. Each WWW request is awaited before the next file is
        // read, and its response text is logged.
        foreach (FileInfo f in fi)
        {
            byte[] bytes = ReadFile(f.FullName);
            WWWForm form = new WWWForm();
            form.AddField("name", f.Name);
            form.AddBinaryData("post", bytes);

            WWW www = new WWW(strPost, form);
            yield return www;
            Debug.Log(www.text);
        }

        // Reopens the same session file in append mode so that logging continues after the upload.
        try
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/Logs");
            FileStream fs = new FileStream(logPath, FileMode.Append, FileAccess.Write);
            sw = new StreamWriter(fs);
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
    }

    void UpdateLogCount()
    {
        string dir = Application.persistentDataPath + "/Logs";
        DirectoryInfo folder = new DirectoryInfo(dir);
        FileInfo[] fi = folder.GetFiles();
        logCount = fi.Length;
    }

    void OnEnable()
    {
        // From here on every log message reaches HandleLog. The writer opens in append mode, so
        // re-enabling continues the same file.
        Application.RegisterLogCallback(HandleLog);
        try
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/Logs");
            FileStream fs = new FileStream(logPath, FileMode.Append, FileAccess.Write);
            sw = new StreamWriter(fs);
            UpdateLogCount();
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
    }
	
    void OnDisable()
    {
        sw.Close();
        sw = null;
        // Remove callback when disabled
        Application.RegisterLogCallback(null);
    }

    void Update()
    {
        if (shakeToOpen)
        {
            // sqrMagnitude is compared with the threshold directly, so the default of 3 opens the
            // window once acceleration exceeds about 1.73 g.
            if (Input.acceleration.sqrMagnitude > shakeAcceleration)
            {
                visible = true;
            }
        }
    }

    private const string windowTitle = "Console";
    private const int margin = 20;

    private readonly Rect _titleBarRect = new Rect(0, 0, 10000, 20);

    /// <summary>
    /// The console fills the screen minus a 20-pixel margin on each side.
    /// </summary>
    private Rect _windowRect = new Rect(margin, margin, Screen.width - (margin * 2), Screen.height - (margin * 2));

    private bool _bShowLogWindow = false;

    private Vector2 _scrollPosition;

    private bool collapse;
    // Visual elements:
    private static readonly Dictionary<LogType, Color> logTypeColors = new Dictionary<LogType, Color>
    {
        { LogType.Assert, Color.white },
        { LogType.Error, Color.red },
        { LogType.Exception, Color.red },
        { LogType.Log, Color.white },
        { LogType.Warning, Color.yellow },
    };
    private static readonly GUIContent clearLabel = new GUIContent("Clear", "Clear the contents of the console.");

    private static readonly GUIContent collapseLabel = new GUIContent("Collapse", "Hide repeated messages.");
    private readonly List<Log> logs = new List<Log>();

    void DrawConsoleWindow(int windowID)
    {
        DrawLogsList();
        DrawToolbar();
        GUI.DragWindow(_titleBarRect);
    }

    void DrawLogsList()
    {
        _scrollPosition = GUILayout.BeginScrollView(_scrollPosition);

        for (int i = 0; i < logs.Count; i++)
        {
            Log log = logs[i];
            // With collapse on, an entry equal to the one just before it in the list is skipped,
            // so a run of identical messages shows once. Repeats separated by other messages still
            // show.
            if (collapse && i > 0)
            {
                string message = logs[i - 1].message;
                if (log.message == message)
                {
                    continue;
                }
            }
            // Every LogType value has a color entry, so this lookup always finds one.
            GUI.contentColor = logTypeColors[log.type];
            GUILayout.Label(log.message);
        }
        GUILayout.EndScrollView();
        // Resets the color so later GUI drawing is not tinted.
        GUI.contentColor = Color.white;
    }
    void DrawToolbar()
    {
        GUILayout.BeginHorizontal();

        if (GUILayout.Button(clearLabel))
        {
            logs.Clear();
        }
        if (GUILayout.Button("关闭"))
        {
            visible = false;
        }
        // This button only returns to the GM tools window, where the upload button that posts
        // files lives.
        if (GUILayout.Button("上传"))
        {
            _bShowLogWindow = false;

        }

        collapse = GUILayout.Toggle(collapse, collapseLabel, GUILayout.ExpandWidth(false));

        GUILayout.EndHorizontal();
    }
    void HandleLog(string message, string stackTrace, LogType type)
    {
        if (sw != null)
        {
            sw.WriteLine(message);
            sw.WriteLine(stackTrace);
            // Flushed after each message so the file is up to date even if the app stops before
            // OnDisable.
            sw.Flush();
        }

        logs.Add(new Log
        {
            message = message,
            stackTrace = stackTrace,
            type = type,
        });

        if (!restrictLogCount)
        {
            return;
        }

        // Trimming happens only when restrictLogCount is set. For example, with maxLogs 10 and 11
        // entries, extra is 1 and the oldest entry is removed. The file itself is never trimmed.
        int extra = Mathf.Max(logs.Count - maxLogs, 0);

        if (extra == 0)
        {
            return;
        }

        logs.RemoveRange(0, extra);
    }
}
