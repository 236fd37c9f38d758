// Stand-in for LuaInterface: a Lua state, handed on to the MoonSharp interpreter.
using System;
using System.IO;
using MoonSharp.Interpreter;

namespace LuaInterface
{
    public class Lua
    {
        private readonly Script _script = new Script();

        static Lua()
        {
            Script.GlobalOptions.CustomConverters.SetScriptToClrCustomConversion(DataType.Function, typeof(LuaFunction),
                value => new LuaFunction(value.Function));
        }

        public object this[string fullPath]
        {
            set
            {
                if (value != null && Type.GetTypeCode(value.GetType()) == TypeCode.Object && !UserData.IsTypeRegistered(value.GetType()))
                {
                    UserData.RegisterType(value.GetType());
                }
                _script.Globals[fullPath] = value;
            }
        }

        public object[] DoFile(string fileName)
        {
            return LuaFunction.ToObjects(_script.DoString(File.ReadAllText(fileName), null, fileName));
        }
    }
}
