/*
 * Holds settings with their defaults: auto spell off, audio and music volumes at 1, and client
 * network simulation. Construction calls _Init, which has an empty body.
 */
using System;
using UnityEngine;
using cybeZo;

using UnityEngine.Events;

namespace evvaRa.Config
{
	public class SystemConfigData : TSingleton<SystemConfigData>, IDisposable
	{
		public enum NetSimulateType
		{
			EST_Client,
			EST_Server,
			EST_Mixed_Client,
			EST_Mixed_Server,

			/// <summary>
			/// EST_Max comes after the four modes, so its value of 4 equals their count.
			/// </summary>
			EST_Max,
		}

		private const string FILE_NAME = "systemCofnig.xml";
		public bool AutoSpell = false;
		public float AudioVolumn = 1;
		public float MusicVolumn = 1;
        public NetSimulateType NetSimulate = NetSimulateType.EST_Client;


		public SystemConfigData()
		{
			_Init();
		}

		public void Dispose()
		{
		}

		private void _Init()
		{
			
		}

	}
}
