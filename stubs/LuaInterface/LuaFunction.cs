// Stand-in for uLua's LuaInterface.LuaFunction: a Lua function held by a LuaState, called
// through MoonSharp.
using MoonSharp.Interpreter;

namespace LuaInterface
{
	public class LuaFunction
	{
		private LuaState m_state;
		private DynValue m_function;

		internal LuaFunction(LuaState state, DynValue function)
		{
			m_state = state;
			m_function = function;
		}

		/// <summary>
		/// Calls the function with the arguments and gives back all its results.
		/// </summary>
		public object[] Call(params object[] args)
		{
			try
			{
				return m_state.ToObjects(m_state.m_script.Call(m_function, args ?? new object[0]));
			}
			catch (InterpreterException e)
			{
				throw new LuaScriptException(e.DecoratedMessage ?? e.Message, e);
			}
		}

		/// <summary>
		/// Lets go of the function; a released function can no longer be called.
		/// </summary>
		public void Release()
		{
			m_function = null;
		}
	}
}
