// Stand-in for the Unity engine (UnityEngine.dll): AudioClip. Nothing is played; a clip keeps its length (read from a
// WAV header, estimated at 128 kbit/s for compressed files) and the samples set on it.
using System;

namespace UnityEngine
{
    public enum AudioDataLoadState { Unloaded = 0, Loading = 1, Loaded = 2, Failed = 3 }

    public sealed partial class AudioClip : Object
    {
        float[] m_Data;
        int m_Samples, m_Channels = 1, m_Frequency = 44100;

        internal AudioClip() { }

        public float length { get { return m_Frequency <= 0 ? 0f : (float)m_Samples / m_Frequency; } }
        public int samples { get { return m_Samples; } }
        public int channels { get { return m_Channels; } }
        public int frequency { get { return m_Frequency; } }
        /// <summary>
        /// isReadyToPlay is fixed at true in this stub, whereas in Unity it reports whether the
        /// clip's sample data has finished loading.
        /// </summary>
        public bool isReadyToPlay { get { return true; } }
        /// <summary>
        /// loadState is always Loaded in this stub, and LoadAudioData and UnloadAudioData only
        /// return true without loading or freeing anything; in Unity these report and change
        /// whether the clip's audio data is held in memory.
        /// </summary>
        public AudioDataLoadState loadState { get { return AudioDataLoadState.Loaded; } }
        public bool LoadAudioData() { return true; }
        public bool UnloadAudioData() { return true; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            var c = new AudioClip { m_Samples = lengthSamples, m_Channels = Math.Max(1, channels), m_Frequency = frequency };
            c.m_Data = new float[lengthSamples * c.m_Channels];
            c.name = name;
            return c;
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
        {
            return Create(name, lengthSamples, channels, frequency, stream);
        }

        public bool GetData(float[] data, int offsetSamples)
        {
            if (m_Data == null) m_Data = new float[m_Samples * m_Channels];
            Array.Copy(m_Data, Math.Min(offsetSamples * m_Channels, m_Data.Length), data, 0, Math.Min(data.Length, Math.Max(0, m_Data.Length - offsetSamples * m_Channels)));
            return true;
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            if (m_Data == null) m_Data = new float[m_Samples * m_Channels];
            int start = offsetSamples * m_Channels;
            Array.Copy(data, 0, m_Data, Math.Min(start, m_Data.Length), Math.Min(data.Length, Math.Max(0, m_Data.Length - start)));
            return true;
        }

        /// <summary>A clip for the bytes of a sound file.</summary>
        internal static AudioClip FromFile(byte[] bytes, string ext)
        {
            var c = new AudioClip();
            if (bytes.Length >= 44 && bytes[0] == 'R' && bytes[1] == 'I' && bytes[2] == 'F' && bytes[3] == 'F')
            {
                int channels = BitConverter.ToInt16(bytes, 22), rate = BitConverter.ToInt32(bytes, 24), bits = BitConverter.ToInt16(bytes, 34);
                int dataLen = bytes.Length - 44;
                for (int p = 12; p + 8 <= bytes.Length;)
                {
                    int len = BitConverter.ToInt32(bytes, p + 4);
                    if (bytes[p] == 'd' && bytes[p + 1] == 'a' && bytes[p + 2] == 't' && bytes[p + 3] == 'a') { dataLen = len; break; }
                    p += 8 + len + (len & 1);
                    if (len < 0) break;
                }
                c.m_Channels = Math.Max(1, channels);
                c.m_Frequency = rate > 0 ? rate : 44100;
                c.m_Samples = bits > 0 ? dataLen / (c.m_Channels * bits / 8) : 0;
            }
            else
            {
                c.m_Frequency = 44100;
                c.m_Samples = (int)(bytes.Length / 16000.0 * 44100);
            }
            return c;
        }
    }
}
