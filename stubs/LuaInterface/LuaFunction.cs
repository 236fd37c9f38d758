// Stand-in for LuaInterface: a Lua function held by C#, handed on to the MoonSharp interpreter.
using System.Linq;
using MoonSharp.Interpreter;

namespace LuaInterface
{
    public class LuaFunction
    {
        private readonly Closure _function;

        internal LuaFunction(Closure function)
        {
            _function = function;
        }

        public object[] Call(params object[] args)
        {
            return ToObjects(_function.Call(args));
        }

        internal static object[] ToObjects(DynValue result)
        {
            if (result.Type == DataType.Tuple)
            {
                return result.Tuple.Select(v => v.ToObject()).ToArray();
            }
            return result.IsVoid() ? new object[0] : new[] { result.ToObject() };
        }
    }
}
