// Stand-in for ComponentAce zlib's zlibConst: the flush, level and return codes the game uses,
// with zlib's own values.
namespace ComponentAce.Compression.Libs.zlib
{
	public sealed class zlibConst
	{
		public const int Z_BEST_COMPRESSION = 9;

		public const int Z_FINISH = 4;

		public const int Z_OK = 0;
		public const int Z_STREAM_END = 1;
		public const int Z_STREAM_ERROR = -2;
		public const int Z_DATA_ERROR = -3;
		public const int Z_BUF_ERROR = -5;
	}
}
