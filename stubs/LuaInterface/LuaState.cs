// Stand-in for uLua's LuaInterface.LuaState: one Lua interpreter, run by MoonSharp.
using System;
using MoonSharp.Interpreter;

namespace LuaInterface
{
	public class LuaState
	{
		internal Script m_script;

		/// <summary>
		/// Objects handed to Lua are reached by reflection, as uLua does, without registering
		/// each type first.
		/// </summary>
		static LuaState()
		{
			UserData.RegistrationPolicy = MoonSharp.Interpreter.Interop.InteropRegistrationPolicy.Automatic;
		}

		public LuaState()
		{
			m_script = new Script(CoreModules.Preset_Complete);
		}

		/// <summary>
		/// Runs a chunk and gives back what it returns (an empty array for none).
		/// </summary>
		public object[] DoString(string chunk)
		{
			try
			{
				return ToObjects(m_script.DoString(chunk));
			}
			catch (InterpreterException e)
			{
				throw new LuaScriptException(e.DecoratedMessage ?? e.Message, e);
			}
		}

		/// <summary>
		/// The global function of that name; null when the global is nil, an error when it holds
		/// anything but a function.
		/// </summary>
		public LuaFunction GetFunction(string name)
		{
			DynValue value = m_script.Globals.Get(name);
			if (value.IsNil())
			{
				return null;
			}
			if (value.Type != DataType.Function && value.Type != DataType.ClrFunction)
			{
				throw new InvalidCastException(name + " is a " + value.Type + ", not a function");
			}
			return new LuaFunction(this, value);
		}

		/// <summary>
		/// A global value: numbers come back as double, tables as LuaTable, functions as
		/// LuaFunction, nil as null.
		/// </summary>
		public object this[string name]
		{
			get { return ToObject(m_script.Globals.Get(name)); }
		}

		internal object ToObject(DynValue value)
		{
			switch (value.Type)
			{
				case DataType.Nil:
				case DataType.Void:
					return null;
				case DataType.Table:
					return new LuaTable(this, value.Table);
				case DataType.Function:
				case DataType.ClrFunction:
					return new LuaFunction(this, value);
				case DataType.Tuple:
					return value.Tuple.Length > 0 ? ToObject(value.Tuple[0]) : null;
				default:
					return value.ToObject();
			}
		}

		internal object[] ToObjects(DynValue value)
		{
			if (value.Type == DataType.Tuple)
			{
				object[] ret = new object[value.Tuple.Length];
				for (int i = 0; i < ret.Length; ++i)
				{
					ret[i] = ToObject(value.Tuple[i]);
				}
				return ret;
			}
			if (value.Type == DataType.Void)
			{
				return new object[0];
			}
			return new object[] { ToObject(value) };
		}
	}
}
