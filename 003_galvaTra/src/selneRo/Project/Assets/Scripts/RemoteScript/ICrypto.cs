/*
 * Declares byte-array encryption and decryption keyed by a pass string.
 */
namespace selneRo.Project.Assets.Scripts.RemoteScript
{
    interface ICrypto
    {
        byte[] EncryptEx(byte[] data, string pass);
        byte[] DecryptEx(byte[] data, string pass);
    }
}
