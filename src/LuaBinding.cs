/*
 * Bridge object exposed to Lua: scripts log messages through it and bind a function it calls with
 * "Hello".
 */
using UnityEngine;

public class LuaBinding
{
	public LuaInterface.LuaFunction boundMessageFunction;

	public void BindMessageFunction(LuaInterface.LuaFunction func)
	{
		this.boundMessageFunction = func;
	}

	public void MessageFromLua(string message)
	{
		Debug.Log(message);
	}

	public void MessageToLua()
	{
		// BindMessageFunction must have run first, or there is no function to call.
		this.boundMessageFunction.Call(new object[]
		{
			"Hello"
		});
	}
}
