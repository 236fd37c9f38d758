// Stand-in for LuaInterface: a Lua state, handed on to the MoonSharp interpreter.
using System;
using System.Reflection;
using MoonSharp.Interpreter;
using MoonSharp.Interpreter.Platforms;

namespace LuaInterface
{
    public class Lua
    {
        private readonly Script _script = new Script();

        static Lua()
        {
            // The interpreter would take the engine stand-in's types for the engine and look for script assets (and
            // write its error to standard output); marked as detected, the platform is plain .NET and scripts load from disk.
            typeof(PlatformAutoDetector).GetField("m_AutoDetectionsDone", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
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
            return LuaFunction.ToObjects(_script.DoFile(fileName));
        }
    }
}
