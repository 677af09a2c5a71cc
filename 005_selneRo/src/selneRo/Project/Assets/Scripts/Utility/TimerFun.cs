/*
 * Formats a millisecond duration as a zero-padded "MM:SS" string. hoursToStr prefixes a '0' to
 * values below 10.
 */
using UnityEngine;
using System;

namespace selneRo.Project.Assets.Scripts.Utility{
    public class TimerFun{
        public TimerFun () {
        }
        
        public static string hoursToStr (double _h)
        {
            string h_str = string.Empty;
            if (_h < 10) {
                h_str = '0' + _h.ToString ();
            }
            return ((h_str != string.Empty) ? h_str : _h.ToString ());
        }
        
        public static string getStopwatchString (double _ms)
        {
            // Rounds up to whole seconds, so 61,001 ms becomes 62 s and then "01:02". Minutes wrap
            // at 60, so 3,600,000 ms gives "00:00".
            _ms = Math.Ceiling (_ms / 1000);
            int s =(int) _ms  % 60;//s
            int m = (int)( _ms / 60) %60;//m
            return hoursToStr (m) +':' + hoursToStr (s);
        }
    }
}
