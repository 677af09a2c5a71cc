/*
 * Implements ILanImp with no LAN behaviour. Every method body is empty, GetMyIP returns an empty
 * string, and InitLan only reads bInit, which nothing here sets, so calls through this type have
 * no effect.
 */
using UnityEngine;
using selneRo.Others;

namespace Assets.GameScripts.IOS
{
    public class LanImpIos : ILanImp
    {
        static bool bInit = false;
        public LanImpIos()
        {
        }

        public void InitLan()
        {
            if (bInit)
                return;
        }

        public string  GetMyIP()
        {
            // Empty string, the same value LanImpAndroid returns when its Java class is
            // unavailable.
            return string.Empty;
        }
        
        public void SetRoomName(string name)
        {
        }

        public void CreateRoom(bool is_hotspot)
        {
        
        }
        
        public void RemoveRoom()
        {
        }

        public void StartScanRoom()
        {
        }

        public void StopScanRoom()
        {
        }

        public void _JoinRoomImp(int index)
        {
        }

        public void _JoinRoomImp1(string name)
        {
        
        }

        public void LeaveRoom()
        {
        }

        public void SetMaxLinkNum(int iMax)
        {
        }
        
        public void Destroyed()
        {
        }

        public void SendGroupMessage(string msg)
        {
        }
    }


}
