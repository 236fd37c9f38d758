/*
 * Exposes selected methods, fields and properties to a text console by discovering members marked
 * with SHConsoleCommand through reflection, then parsing and running typed command lines against
 * them. Init must run first: it sets the static Instance, indexes commands by name (several
 * overloads may share a name) and values by name, and sorts each overload list. Execute splits a
 * line into words, picks an overload, and ExecuteCommand converts each word to the parameter's
 * type through ParseArgument before invoking the method on the resolved target object. The
 * built-in set, get, listValues and listCommands commands read the same dictionaries, and
 * AutoComplete offers matching signature strings.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Text;
using System.Reflection;
using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// The class-level Object names the static member that supplies the instance; here "Instance",
    /// so these built-in commands run on the object whose Init last assigned it.
    /// </summary>
    [SHConsoleCommand(Object = "Instance")]
    public class SHConsoleCommands
    {
        #region Static
        /// <summary>
        /// Set inside Init; until then, instance commands of this class resolve to a null target.
        /// </summary>
        public static SHConsoleCommands Instance;
        #endregion

        #region Public non-static fields
        /// <summary>
        /// Maps a command name (alias or method name) to all its overloads; after Init each list is
        /// ordered by its Autocomplete string.
        /// </summary>
        private Dictionary<string, List<ConsoleCommandMethodInfo>> commandMethods = new Dictionary<string, List<ConsoleCommandMethodInfo>>();
        /// <summary>
        /// Maps a value name to one field or property; Dictionary.Add in Init throws
        /// ArgumentException if two marked members share a name.
        /// </summary>
        private Dictionary<string, ConsoleCommandFieldInfo> commandFields = new Dictionary<string, ConsoleCommandFieldInfo>();

        /// <summary>
        /// History of executed lines; Execute skips a line equal to the latest entry, so "a", "a",
        /// "b" is stored as "a", "b".
        /// </summary>
        public List<string> CommandBuffer = new List<string>();
        #endregion

        #region Public methods
        /// <summary>
        /// Scans only the executing assembly; members are collected only from types that themselves
        /// carry SHConsoleCommand, so a marked member in an unmarked type is ignored.
        /// </summary>
        public void Init()
        {
            Instance = this;

            var assembly = System.Reflection.Assembly.GetExecutingAssembly();
            // Instance is assigned before any command info is built, so the static "Instance"
            // target resolves as soon as commands are executed.
            foreach (var type in assembly.GetTypes())
            {
                if (type.GetCustomAttributes(typeof(SHConsoleCommand), true).Length > 0)   // Type is a console command type
                {
                    // The attribute's Object value becomes the default target name for every
                    // member of this type; a member's own attribute may replace it in
                    // ConsoleCommandMemberInfo.Init.
                    var commandTypeAttribute = type.GetCustomAttributes(typeof(SHConsoleCommand), true)[0] as SHConsoleCommand;
                    var commandObjectName = commandTypeAttribute.Object;

                    // Get methods
                    var methods = type.GetMethods();
                    foreach (var method in methods)
                    {
                        if (method.GetCustomAttributes(typeof(SHConsoleCommand), true).Length > 0)  // Method is a console command
                        {
                            // Init must run before Name is read, because the name comes from the
                            // attribute alias or the method name.
                            var cmi = new ConsoleCommandMethodInfo(method, type, commandObjectName);
                            cmi.Init();

                            // Methods with the same command name are grouped rather than rejected,
                            // which is how overloads and aliases sharing one name are supported.
                            List<ConsoleCommandMethodInfo> info;
                            if (commandMethods.TryGetValue(cmi.Name, out info))
                            {
                                info.Add(cmi);
                            }
                            else
                            {
                                info = new List<ConsoleCommandMethodInfo>();
                                info.Add(cmi);
                                commandMethods.Add(cmi.Name, info);
                            }
                        }
                    }


                    // Get fields and properties
                    var fields = type.GetFields();
                    // Only public instance and static fields are returned by GetFields(), so
                    // private marked fields never become console values.
                    foreach (var field in fields)
                    {
                        if (field.GetCustomAttributes(typeof(SHConsoleCommand), true).Length > 0)
                        {
                            var cfi = new ConsoleCommandFieldInfo(null, field, type, commandObjectName);
                            cfi.Init();
                            commandFields.Add(cfi.Name, cfi);
                        }
                    }

                    var properties = type.GetProperties();
                    foreach (var property in properties)
                    {
                        if (property.GetCustomAttributes(typeof(SHConsoleCommand), true).Length > 0)
                        {
                            // The property is passed in the first slot and the field slot is null;
                            // ConsoleCommandFieldInfo prefers the property whenever it is set.
                            var cfi = new ConsoleCommandFieldInfo(property, null, type, commandObjectName);
                            cfi.Init();
                            commandFields.Add(cfi.Name, cfi);
                        }
                    }
                }
            }

            // now sort them by their autocomplete text
            foreach (var overloads in commandMethods.Values)    
            {
                // Sorting makes the overload choice in Execute deterministic: the first entry in
                // this order whose required-parameter count is met wins.
                overloads.Sort(Comparison);
            }
        }

        /// <summary>
        /// Compares the full signature strings, so "foo $a" sorts before "foo $a $b" because it is
        /// a prefix of it.
        /// </summary>
        private int Comparison(ConsoleCommandMethodInfo consoleCommandMethodInfo0, ConsoleCommandMethodInfo consoleCommandMethodInfo1)
        {
            return consoleCommandMethodInfo0.Autocomplete.CompareTo(consoleCommandMethodInfo1.Autocomplete);
        }

        /// <summary>
        /// Returns CommandNotFound when the first word matches no command name, InvalidArguments
        /// when no overload accepts the word count, otherwise the result of ExecuteCommand.
        /// </summary>
        public ExecutionResult Execute(string command)
        {
            var result = new ExecutionResult(ExecutionStatus.CommandNotFound);

            // The Count check must come first so the last-entry index is never read on an empty
            // buffer.
            if (CommandBuffer.Count == 0 || !CommandBuffer[CommandBuffer.Count -1].Equals(command))
            {
                CommandBuffer.Add(command); 
            }
            

            // split into words, quoted text keeps its spaces
            List<string> invidualCommands = new List<string>();
            bool isString = false;
            StringBuilder sb = new StringBuilder(); 
            // Spaces split words except inside double quotes, and quote characters are dropped;
            // set name "Big Box" gives "set", "name", "Big Box". Two spaces in a row yield an
            // empty word, and an unclosed quote keeps the rest of the line as one word.
            for (int i = 0; i < command.Length; ++i)
            {
                if (command[i] == ' ' && !isString)
                {
                    invidualCommands.Add(sb.ToString());
                    sb.Remove(0, sb.Length);
                    
                }
                else if (command[i] == '\"' && !isString)
                {
                    isString = true;
                }
                else if (command[i] == '\"' && isString)
                {
                    isString = false; 
                }
                else
                {
                    sb.Append(command[i]);
                }
            }
            // Adds the final word; an empty line still yields one empty word, so index 0 below
            // always exists.
            invidualCommands.Add(sb.ToString());
            sb.Remove(0, sb.Length);

            // Search command
            var commandMethod = commandMethods.Keys.Contains(invidualCommands[0]) ? commandMethods[invidualCommands[0]] : null;
            if (commandMethod != null)
            {

                // Pick the first overload whose required (non-optional) parameters are all given
                int usedArguments = invidualCommands.Count - 1; // -1 to remove the command name
                ConsoleCommandMethodInfo execCommandMethod = null;
                foreach (var cmd in commandMethod)
                {
                    if (usedArguments >= (cmd.Parameters.Length - cmd.DefaultParametersAmount))
                    {
                        execCommandMethod = cmd;
                        break;
                    }
                }

                //
                // Execute
                //
                if (execCommandMethod != null)
                {
                    // The whole word array, command name included, is passed, so ExecuteCommand
                    // reads the arguments starting at index 1.
                    result = ExecuteCommand(execCommandMethod, invidualCommands.ToArray());
                }
                else
                {
                    result.Init(ExecutionStatus.InvalidArguments);
                }
            }

            return result;
        }
        #endregion

        #region Standard commands
        /// <summary>
        /// Backs "set &lt;name&gt; &lt;value&gt;"; an empty string means success, and Execute then
        /// copies that empty text into the result message.
        /// </summary>
        [SHConsoleCommand(Alias = "set")]
        public string SetValue(string alias, string value)
        {
            string message = "Value not found";

            if (commandFields.ContainsKey(alias))
            {
                var cfi = commandFields[alias];
                // The parsed value is null when parsing fails; the field is then left as it is.
                var parsed = ParseArgument(value, cfi.Type);
                // A null result covers an unparsable number, a missing GameObject or component, or
                // a type with no TryParse; a parsed false or 0 is non-null and is assigned.
                if (parsed != null)
                {
                    cfi.SetValue(parsed);
                    message = string.Empty;
                }
                else
                {
                    message = "Invalid value";
                }
            }

            return message;
        }

        /// <summary>
        /// Backs "get &lt;name&gt;", reading the current value from its target object each time
        /// rather than a cached copy.
        /// </summary>
        [SHConsoleCommand(Alias = "get")]
        public string GetValue(string alias)
        {
            string message = "Value not found";

            if (commandFields.ContainsKey(alias))
            {
                var entry = commandFields[alias];
                var value = entry.GetValue();
                if (value != null)
                {
                    message = value.ToString();
                }
                else
                {
                    // A literal "null" separates a null value from an unknown name, which gives
                    // "Value not found".
                    message = "null";
                }
            }

            return message;
        }

        /// <summary>
        /// Names are joined with a trailing space after each one, following the dictionary's
        /// enumeration order.
        /// </summary>
        [SHConsoleCommand(Alias = "listValues")]
        public string ListValues()
        {
            var sb = new StringBuilder();
            foreach (var name in commandFields.Keys)
            {
                sb.Append(name);
                sb.Append(' ');
            }
            return sb.ToString();
        }

        /// <summary>
        /// Lists each command name once even when it has several overloads, since only the keys are
        /// read.
        /// </summary>
        [SHConsoleCommand(Alias = "listCommands")]
        public string ListCommands()
        {
            var sb = new StringBuilder();
            foreach (var entry in commandMethods.Keys)
            {
                sb.Append(entry);
                sb.Append(' ');
            }
            return sb.ToString();
        }


        /// <summary>
        /// Outcome of one console line: a status and the text to show.
        /// </summary>
        public class ExecutionResult
        {
            public ExecutionStatus Status;
            public string Message;

            public ExecutionResult(ExecutionStatus status, string message = null)
            {
                Init(status, message);
            }

            /// <summary>
            /// An explicit non-empty message wins; otherwise a default per status is chosen, and
            /// Success gets a null message.
            /// </summary>
            public void Init(ExecutionStatus status, string message = null)
            {
                Status = status;
                if (string.IsNullOrEmpty(message))
                {
                    switch (Status)
                    {
                        case ExecutionStatus.Failure:
                            Message = "Failure";
                            break;
                        case ExecutionStatus.CommandNotFound:
                            Message = "Command not found";
                            break;
                        case ExecutionStatus.InvalidArguments:
                            Message = "Invalid arguments";
                            break;
                        case ExecutionStatus.SyntaxError:
                            Message = "Syntax Error";
                            break;
                        case ExecutionStatus.Success:
                            Message = null;
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    Message = message;
                }
            }
        }

        /// <summary>
        /// Shared metadata for a console member: its command name, the class it lives in and how to
        /// find the object it acts on.
        /// </summary>
        private class ConsoleCommandMemberInfo
        {

            #region Public properties
            public string Name { get; private set; }
            public Type ClassType { get; private set; }
            public string ObjectName { get; private set; }
            public bool Autokill { get; private set; }

            /// <summary>
            /// Resolves the target on every access by reading a static field, or failing that a
            /// static property, named ObjectName on ClassType. With no name, or no such member, the
            /// result is null, which reflection then uses as the target of a static call.
            /// </summary>
            public object Object
            {
                get
                {
                    object target = null;
                    if (!string.IsNullOrEmpty(ObjectName))
                    {
                        var fieldInfo = ClassType.GetField(ObjectName);
                        if (fieldInfo != null)
                        {
                            target = fieldInfo.GetValue(null);
                        }
                        else
                        {
                            var property = ClassType.GetProperty(ObjectName);
                            if (property != null)
                            {
                                // An empty index array is passed because the target property must
                                // be a non-indexed static property.
                                target = property.GetValue(null, new object[0]);
                            }
                        }
                    }
                    return target;
                }
            }
            #endregion

            #region Public fields
            public ConsoleCommandParameterInfo[] Parameters;
            #endregion

            #region Public methods
            public ConsoleCommandMemberInfo(Type classType, string objectName)
            {
                ClassType = classType;
                ObjectName = objectName;
            }

            /// <summary>
            /// Reads the first SHConsoleCommand attribute on the member, so callers must only pass
            /// members known to carry it, or the [0] index throws.
            /// </summary>
            public virtual void Init(MemberInfo memberInfo)
            {
                var commandTypeAttribute = memberInfo.GetCustomAttributes(typeof(SHConsoleCommand), true)[0] as SHConsoleCommand;
                if (!string.IsNullOrEmpty(commandTypeAttribute.Alias))
                {
                    Name = commandTypeAttribute.Alias;
                }
                else
                {
                    Name = memberInfo.Name;
                }

                Autokill = commandTypeAttribute.Autokill;

                // A member-level Object overrides the one inherited from the class attribute, so
                // one type can route members to different static instances.
                if (!string.IsNullOrEmpty(commandTypeAttribute.Object))
                {
                    ObjectName = commandTypeAttribute.Object;
                }
            }
            #endregion
        }

        /// <summary>
        /// A console value backed by either a property or a field; exactly one of the two infos is
        /// expected to be set.
        /// </summary>
        private class ConsoleCommandFieldInfo : ConsoleCommandMemberInfo
        {
            #region Public properties
            public PropertyInfo PropertyInfo { get; private set; }
            public FieldInfo FieldInfo { get; private set; }

            public Type Type { get; private set; }

            /// <summary>
            /// Prefers the property when both are present, matching the order used by SetValue and
            /// GetValue.
            /// </summary>
            public MemberInfo MemberInfo
            {
                get
                {
                    MemberInfo memberInfo;
                    if (PropertyInfo != null)
                    {
                        memberInfo = PropertyInfo;
                    }
                    else
                    {
                        memberInfo = FieldInfo;
                    }
                    return memberInfo;
                }
            }
            #endregion

            #region Public methods
            /// <summary>
            /// Type is taken from whichever member is given; it is what ParseArgument converts the
            /// "set" text into.
            /// </summary>
            public ConsoleCommandFieldInfo(PropertyInfo propertyInfo, FieldInfo fieldInfo, Type classType, string objectName)
                : base(classType, objectName)
            {
                PropertyInfo = propertyInfo;
                FieldInfo = fieldInfo;

                if (PropertyInfo != null)
                {
                    Type = PropertyInfo.PropertyType;
                }
                else if (FieldInfo != null)
                {
                    Type = FieldInfo.FieldType;
                }
            }


            /// <summary>
            /// The target is resolved again through Object on each call, so a replaced static
            /// instance is picked up at once.
            /// </summary>
            public void SetValue(object value)
            {
                if (PropertyInfo != null)
                {
                    PropertyInfo.SetValue(Object, value, null);
                }
                else if (FieldInfo != null)
                {
                    FieldInfo.SetValue(Object, value);
                }
            }

            public object GetValue()
            {
                object result = null;

                if (PropertyInfo != null)
                {
                    result = PropertyInfo.GetValue(Object, null);
                }
                else if (FieldInfo != null)
                {
                    result = FieldInfo.GetValue(Object);
                }
                
                return result;
            }

            
            /// <summary>
            /// Hides the base Init and feeds it the stored property or field, so callers need no
            /// MemberInfo argument.
            /// </summary>
            new public void Init()
            {
                base.Init(MemberInfo);
            }
            #endregion
        }

        /// <summary>
        /// A console command backed by a method, with per-parameter data and a signature string
        /// used for sorting and suggestions.
        /// </summary>
        private class ConsoleCommandMethodInfo : ConsoleCommandMemberInfo
        {
            #region Public properties
            public MethodInfo MethodInfo { get; private set; }

            public string Autocomplete { get; private set;}

            #endregion

            #region Public fields
            public ConsoleCommandParameterInfo[] Parameters;
            public int DefaultParametersAmount;
            #endregion

            #region Public methods
            public ConsoleCommandMethodInfo(MethodInfo methodInfo, Type classType, string objectName) : base(classType, objectName)
            {
                MethodInfo = methodInfo;
            }

            /// <summary>
            /// Builds the Autocomplete string and counts optional parameters; Name must come from
            /// base.Init first, because it starts the string.
            /// </summary>
            new public void Init()
            {
                base.Init(MethodInfo);

                StringBuilder autocomplete = new StringBuilder();

                var parameterInfos = MethodInfo.GetParameters();
                int id = 0;
                Parameters = new ConsoleCommandParameterInfo[parameterInfos.Length];
                foreach (var pi in parameterInfos)
                {
                    // Each parameter adds " $name", and optional ones add "=default"; a method
                    // aliased "spawn" with parameters (string kind, int count = 3) gives "spawn
                    // $kind $count=3".
                    autocomplete.Append(" $");
                    autocomplete.Append(pi.Name);
                    if (pi.IsOptional)
                    {
                        autocomplete.Append("=");
                        autocomplete.Append(pi.DefaultValue);
                        // The number of trailing arguments that may be left out; Execute subtracts
                        // it from the parameter count to get the minimum number of words.
                        DefaultParametersAmount++;
                    }

                    Parameters[id++] = new ConsoleCommandParameterInfo(pi);
                }



                Autocomplete = Name + autocomplete.ToString();
            }
            #endregion
        }

        /// <summary>
        /// A snapshot of a method parameter, holding what ExecuteCommand needs to parse a word or
        /// fill in a default.
        /// </summary>
        private class ConsoleCommandParameterInfo
        {
            #region Public properties
            public string Name { get; private set; }
            public Type Type { get; private set; }
            public bool Optional { get; private set; }
            public object DefaultValue { get; private set; }
            #endregion

            #region Public methods
            public ConsoleCommandParameterInfo(ParameterInfo parameterInfo)
            {
                Name = parameterInfo.Name;
                Type = parameterInfo.ParameterType;
                Optional = parameterInfo.IsOptional;
                DefaultValue = parameterInfo.DefaultValue;
            }
            #endregion
        }

        /// <summary>
        /// The ordinal positions of the values are not used by this code; only the names select
        /// messages in ExecutionResult.Init.
        /// </summary>
        public enum ExecutionStatus
        {
            Failure,
            Success,
            SyntaxError,
            CommandNotFound,
            InvalidArguments
        }
        #endregion

        #region Private methods
        /// <summary>
        /// The result starts as SyntaxError so that any parse failure can return it unchanged; it
        /// becomes Success only after every parameter is filled.
        /// </summary>
        private ExecutionResult ExecuteCommand(ConsoleCommandMethodInfo commandMethod, string[] commandNameAndArgs)
        {
            var result = new ExecutionResult(ExecutionStatus.SyntaxError);

            // One slot per declared parameter; words beyond this count are never read.
            var parameters = new object[commandMethod.Parameters.Length];

            // Iterate through the passed arguments, and parse them.
            for (var i = 1; i < parameters.Length + 1; i++)
            {
                object param = null;
                // Word i feeds parameter i - 1 because word 0 is the command name; for "spawn
                // crate", "crate" fills parameter 0 and the optional count falls back to 3.
                if (i < commandNameAndArgs.Length)
                {
                    // ParseArgument returns null when parsing fails, so a bad value ends the call
                    // with a syntax error.
                    param = ParseArgument(commandNameAndArgs[i], commandMethod.Parameters[i - 1].Type);      
                    if (param == null)
                    {
                        return result;
                    }
                }
                else if (commandMethod.Parameters[i - 1].Optional)
                {
                    // The parameter's declared default fills an omitted optional argument.
                    param = commandMethod.Parameters[i - 1].DefaultValue;
                }
                else
                {
                    // Reached when a required parameter has no word.
                    result.Init(ExecutionStatus.InvalidArguments);
                    return result;
                }
                parameters[i - 1] = param;
            }

            // Status is set before the call, so a method that throws leaves no result; Invoke's
            // exception goes to the caller of Execute.
            result.Init(ExecutionStatus.Success);
            // An Autokill command calls Kill on the console before the method itself runs, and
            // only when a console instance exists.
            if (commandMethod.Autokill && AppSHConsole.Instance != null)
            {
                AppSHConsole.Instance.Kill();
            }
            // Object is resolved here, so a static target that is still null at this moment turns
            // an instance method call into a reflection error.
            var execResult = commandMethod.MethodInfo.Invoke(commandMethod.Object, parameters);
            if (execResult != null)
            {
                result.Message = execResult.ToString();
            }   

            return result;
        }

        /// <summary>
        /// Returns null on any failure, which callers treat as invalid input; this is why a null
        /// value can never be passed as an argument.
        /// </summary>
        private object ParseArgument(string argument, Type type)
        {
            object result = null;

            if (type.Equals(typeof(string))) // Handle a string
            {
                result = argument;
            }
            else if (type.Equals(typeof(bool)))
            {
                // Bools accept integers first: "0" gives false, "5" or "-1" give true; anything
                // else goes to bool.TryParse, so "true" and "False" work.
                int number = 0;
                if (int.TryParse(argument, out number))
                {
                    result = number == 0 ? false : true;
                }
                else
                {
                    result = TryParse(argument, type);
                }
            }
            else if (type.Equals(typeof(GameObject)))
            {
                // Finds an active scene object by name; a missing object gives null and so counts
                // as a parse failure.
                result = GameObject.Find(argument); // find with name

            }
            else if (type.IsSubclassOf(typeof(Component)))
            {
                // Components are found through the GameObject with the given name, not through the
                // component's own name.
                GameObject gameObject = GameObject.Find(argument); // find with name

                if (gameObject != null)
                {
                    result = gameObject.GetComponent(type);
                    if (result == null)
                    {
                        // Falls back to the object's children when the object itself has no
                        // component of the requested type.
                        result = gameObject.GetComponentInChildren(type);
                    }
                }
            }
            else {
                result = TryParse(argument, type);    
            }

            return result;
        }


        /// <summary>
        /// Handles any type that has a public static TryParse(string, out T), such as int or float;
        /// other types give null.
        /// </summary>
        private object TryParse(string thingToParse, Type type)
        {
            // The by-ref type matches the out parameter, so only the exact two-argument overload
            // is found.
            MethodInfo tryParse = type.GetMethod("TryParse", 
                BindingFlags.Public | BindingFlags.Static, 
                null,
                new Type[] { typeof(string), type.MakeByRefType() }, 
                null);

            if (tryParse != null)
            {
                object[] parameters = new object[] { thingToParse, null };
                // Reflection writes the out value back into the arguments array, so parameters[1]
                // holds the parsed value only when the call returns true.
                var parsed = (bool)(tryParse.Invoke(null, parameters)); // the parsed value is in parameters[1]
                if (parsed)
                {
                    return parameters[1];
                }
            }

            return null;
        }

        /// <summary>
        /// Only the first space-separated word is matched, so "se x" still suggests every overload
        /// whose name starts with "se".
        /// </summary>
        public List<string> AutoComplete(string inputCommand, int index = 0)
        {
            List<string> suggestions = new List<string>();
            string[] commands = inputCommand.Split(' ');
            string command = null;
            if (commands.Length > 0)
                command = commands[0];

            if (!string.IsNullOrEmpty(command))
            {
                foreach (var entry in commandMethods.Keys)
                {
                    // Prefix matching means "set" also suggests any longer name beginning with
                    // "set", and one suggestion is added per overload.
                    if (entry.StartsWith(command))
                    {
                        var cms = commandMethods[entry];
                        foreach (var cm in cms)
                        {
                            suggestions.Add(cm.Autocomplete);
                        }
                    }
                }
            }
            else
            {
                // With empty input the list starts with an empty entry, followed by every
                // overload's signature.
                suggestions.Add(string.Empty);

                foreach (var entry in commandMethods.Keys)
                {
                    var cms = commandMethods[entry];
                    foreach (var cm in cms)
                    {
                        suggestions.Add(cm.Autocomplete);
                    }
                }
            }

            return suggestions;
        }
        #endregion
    }
}
