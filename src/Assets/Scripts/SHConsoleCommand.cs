using System;
using Object = System.Object;

namespace Assets.Scripts {

    /// Adding an attribute to a method allows it to be read by the console.
    [System.AttributeUsageAttribute(System.AttributeTargets.Class | System.AttributeTargets.Field | System.AttributeTargets.Method | System.AttributeTargets.Property, AllowMultiple = false)]
    public class SHConsoleCommand : Attribute
    {
        /// <summary>
        /// Marks a member for the console; Alias, Object and Autokill are optional settings.
        /// </summary>
        public SHConsoleCommand()
        {
        }

        public string Alias { get; set; }

        public string Object { get; set; }

        public bool Autokill { get; set; }
    }
}
