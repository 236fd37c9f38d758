/*
 * On Start, creates a Lua state, exposes a LuaBinding as the global "luabinding", runs
 * LuaFileToLoad from StreamingAssets, then calls back into Lua.
 */
using UnityEngine;

public class LuaManager : MonoBehaviour
{
	public string LuaFileToLoad = string.Empty;

	private LuaInterface.Lua luaVirtualMachine;

	public void Start()
	{
		LuaBinding luaBinding = new LuaBinding();
		this.luaVirtualMachine = new LuaInterface.Lua();
		this.luaVirtualMachine["luabinding"] = luaBinding;
		this.luaVirtualMachine.DoFile(Application.streamingAssetsPath + "/" + this.LuaFileToLoad);
		// Works only if the script bound a message function while running.
		luaBinding.MessageToLua();
	}
}
