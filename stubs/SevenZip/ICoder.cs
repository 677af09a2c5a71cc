// Stand-in for the LZMA SDK's coder declarations that the stand-in's own calls name: the
// progress callback taken by Decoder.Code and the property ids.
namespace SevenZip
{
	/// <summary>
	/// Told the input and output byte counts as coding goes on.
	/// </summary>
	public interface ICodeProgress
	{
		void SetProgress(long inSize, long outSize);
	}

	/// <summary>
	/// Names a coder property; the game only names the type, in its ISetCoderProperties.
	/// </summary>
	public enum CoderPropID
	{
	}
}
