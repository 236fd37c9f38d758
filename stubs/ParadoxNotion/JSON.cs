// Stand-in for ParadoxNotion (NodeCanvas) JSON serialization: hands the work on to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace ParadoxNotion.Serialization
{
    /// <summary>
    /// Turns objects into JSON and back. Properties with a private setter are read back too, so an
    /// object written here comes back whole. Unity object references are not written (the
    /// reference lists are accepted and left alone).
    /// </summary>
    public static class JSON
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new PrivateSetterContractResolver()
        };

        public static string Serialize(Type type, object value, bool pretyJson = false, List<UnityEngine.Object> objectReferences = null)
        {
            return JsonConvert.SerializeObject(value, type, pretyJson ? Formatting.Indented : Formatting.None, Settings);
        }

        public static T Deserialize<T>(string serializedState, List<UnityEngine.Object> objectReferences = null)
        {
            return JsonConvert.DeserializeObject<T>(serializedState, Settings);
        }

        private class PrivateSetterContractResolver : DefaultContractResolver
        {
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                PropertyInfo info = member as PropertyInfo;
                if (!property.Writable && info != null && info.GetSetMethod(true) != null)
                {
                    property.Writable = true;
                }
                return property;
            }
        }
    }
}
