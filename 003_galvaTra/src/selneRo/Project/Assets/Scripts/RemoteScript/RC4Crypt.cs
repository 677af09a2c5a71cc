/*
 * Encrypts bytes with RC4 under a fixed built-in password. The key schedule is computed once per
 * instance and cached; every call works on a fresh copy, so each call starts the keystream from
 * the same state and decrypting is the same XOR as encrypting. EncryptEx returns a new array,
 * while the Fast variants overwrite the caller's array in place using static working boxes.
 */
using System;

namespace selneRo.Project.Assets.Scripts.RemoteScript
{
    public class RC4Crypt : CryptBase
    {
        const string password = "RC4_PASSWORD_PLACEHOLDER";

        /// <summary>
        /// Shared instance; its cached box is built on first use.
        /// </summary>
        public static RC4Crypt RC4 = new RC4Crypt();


        /// <summary>
        /// Key-scheduled permutation of 0 to 255; it must stay unmodified, since every call copies
        /// it before swapping.
        /// </summary>
        byte[] mCachedBox = null;

        // インスタンス毎に用意する領域を削減するためにstaticにしておく
        // そのため、FastEncrypt/FastDecrypt は非同期で行わないこと！
        static byte[] s_Box = new byte[256];
        static byte[] s_Box2 = new byte[256];

        /// <summary>
        /// Rc4クリプトを利用した暗号処理
        /// </summary>
        public override byte[] EncryptEx(byte[] data)
        {
            if (data == null)
            {
                return null;
            }

            byte[] bBack = new byte[data.Length];

            long i = 0, j = 0;

            if (mCachedBox == null)
            {
                mCachedBox = GetKey(Encode.GetBytes(password), 256);
            }
            // Without this copy the swaps below would alter the cache, so a second call would
            // start from a different state and could not undo the first.
            byte[] Box = new byte[mCachedBox.Length];
            Array.Copy(mCachedBox, 0, Box, 0, mCachedBox.Length);
            for (long index = 0; index < data.Length; index++)
            {
                i = (i + 1) % Box.Length;
                j = (j + Box[i]) % Box.Length;

                byte tmp = Box[i];
                Box[i] = Box[j];
                Box[j] = tmp;

                byte a = data[index];
                // Box[i] + Box[j] can reach 510, so the index wraps modulo 256: 200 + 100 gives
                // 44.
                byte b = Box[(Box[i] + Box[j]) % Box.Length];
                bBack[index] = (byte)(a ^ b);
    
            }
            Box = null;

            return bBack;
        }


        /// <summary>
        /// Rc4クリプトを利用した暗号処理
        /// </summary>
        public override byte[] DecryptEx(byte[] data)
        {     
            // XOR with the same keystream undoes itself: a byte 0x41 XORed twice with keystream
            // byte k returns 0x41.
            return EncryptEx(data);
        }

        /// <summary>
        /// Rc4クリプトを利用した暗号処理
        /// </summary>
        public byte[] FastEncrypt(byte[] data, int len)
        {
            // Only the first len bytes are transformed and the same array is returned; a len
            // beyond data.Length throws IndexOutOfRangeException.
            byte[] bBack = data;
            long i = 0, j = 0;

            if (mCachedBox == null)
            {
                mCachedBox = GetKey(Encode.GetBytes(password), 256);
            }
            int boxLen = mCachedBox.Length;
            byte[] Box = s_Box;
            Array.Copy(mCachedBox, 0, Box, 0, mCachedBox.Length);
            for (long index = 0; index < len; index++)
            {
                i = (i + 1) % boxLen;
                j = (j + Box[i]) % boxLen;

                byte tmp = Box[i];
                Box[i] = Box[j];
                Box[j] = tmp;
                
                byte a = data[index];
                byte b = Box[(Box[i] + Box[j]) % boxLen];
                bBack[index] = (byte)(a ^ b);
                
            }
            Box = null;

            return bBack;
        }

        /// <summary>
        /// Rc4クリプトを利用した暗号処理
        /// </summary>
        public byte[] FastDecrypt(byte[] data, int len)
        {
            byte[] bBack = data;
            long i = 0, j = 0;
            if (mCachedBox == null)
            {
                mCachedBox = GetKey(Encode.GetBytes(password), 256);
            }
            int boxLen = mCachedBox.Length;
            // A separate static box from FastEncrypt, so the two methods never share a working
            // buffer.
            byte[] Box = s_Box2;
            Array.Copy(mCachedBox, 0, Box, 0, mCachedBox.Length);
            for (long index = 0; index < len; index++)
            {
                i = (i + 1) % boxLen;
                j = (j + Box[i]) % boxLen;

                byte tmp = Box[i];
                Box[i] = Box[j];
                Box[j] = tmp;
                
                byte a = data[index];
                byte b = Box[(Box[i] + Box[j]) % boxLen];
                bBack[index] = (byte)(a ^ b);
            }
            Box = null;
            return bBack;
        }

        /// <summary>
        /// RC4 key scheduling: start from the identity permutation, then swap each entry with the
        /// one picked by adding the running j, the entry and the next password byte, cycling
        /// through the password. pass must be nonempty, since i % pass.Length divides by its
        /// length.
        /// </summary>
        private static byte[] GetKey(byte[] pass, int kLen)
        {
            byte[] mBox = new byte[kLen];

            #region 初始化RC4密钥
            long i = 0;
            for (i = 0; i < kLen; i++)
            {
                mBox[i] = (byte)i;
            }
            long j = 0;
            for (i = 0; i < kLen; i++)
            {
                j = (j + mBox[i] + pass[i % pass.Length]) % kLen;
                byte tmp = mBox[i];
                mBox[i] = mBox[j];
                mBox[j] = tmp;
            }
            #endregion

            return mBox;
        }
    }
}
