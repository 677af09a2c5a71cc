// Stand-in for uLua's LuaInterface.LuaTable: a Lua table held by a LuaState.
using MoonSharp.Interpreter;

namespace LuaInterface
{
	public class LuaTable
	{
		private LuaState m_state;
		private Table m_table;

		internal LuaTable(LuaState state, Table table)
		{
			m_state = state;
			m_table = table;
		}
	}
}
