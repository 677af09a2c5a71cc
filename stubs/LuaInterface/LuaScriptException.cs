// Stand-in for uLua's LuaInterface.LuaScriptException: a Lua error, with the interpreter's message.
using System;

namespace LuaInterface
{
	public class LuaScriptException : Exception
	{
		public LuaScriptException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
