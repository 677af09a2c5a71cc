using System.Text;

namespace selneRo.Project.Assets.Scripts.RemoteScript
{
    /// <summary>
    /// Base of the byte ciphers: Encode turns a password string into its key bytes.
    /// </summary>
    public abstract class CryptBase
    {
        protected static Encoding Encode = Encoding.UTF8;

        public abstract byte[] EncryptEx(byte[] data);

        public abstract byte[] DecryptEx(byte[] data);
    }
}
