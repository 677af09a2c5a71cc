using UnityEngine;
using cybeZo;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.Utility;

namespace selneRo.GameLogic.ConcreteController.CameraController
{
    /// <summary>
    /// The observer's camera: it follows the unit in focus while auto focus is on, leaves the
    /// camera free while the observer drags it, and picks whose sight (fog of war) is shown.
    /// </summary>
    public class ObserverController : System.IDisposable
    {
        public static ObserverController instance = null;

        public bool AutoFocus = true;
        public bool EnableFOW = true;
        public bool FreeCamera = false;

        private BindController m_Bind = null;
        private DynamicCharactor m_Focus = null;
        private int m_ViewTeam = 0;

        public static ObserverController GetInstance()
        {
            if (instance == null)
                instance = new ObserverController();
            return instance;
        }

        public void Init(BindController bind)
        {
            m_Bind = bind;
            FreeCamera = false;
        }

        /// <summary>
        /// Puts the camera on the unit; auto focus keeps it there.
        /// </summary>
        public void FocusTo(DynamicCharactor actor)
        {
            m_Focus = actor;
            FreeCamera = false;
            _MoveToFocus();
            TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.SetFocusToActorDone, actor, null);
        }

        /// <summary>
        /// Shows the sight of team 1 or 2, or with 0 both teams without fog.
        /// </summary>
        public void CurrentTeamID(int teamID)
        {
            m_ViewTeam = teamID;
            EnableFOW = teamID != 0;
            if (teamID > 0)
                TSingleton<LevelInfoManager>.GetInstance().PlayerTeamID = teamID;
        }

        public int ViewTeamID
        {
            get { return m_ViewTeam; }
        }

        public void Update(float deltaTime)
        {
            if (AutoFocus && !FreeCamera)
                _MoveToFocus();
        }

        private void _MoveToFocus()
        {
            if (!CharactorHelper.IsValid(m_Focus) || FreeMoveCameraController.Instance == null)
                return;
            FreeMoveCameraController.Instance.SetCameraPosition(m_Focus.transform.position);
            // The camera moved to the focus, not dragged away from it: it keeps following.
            FreeCamera = false;
        }

        public void Dispose()
        {
            m_Focus = null;
            m_Bind = null;
            if (instance == this)
                instance = null;
        }
    }
}
