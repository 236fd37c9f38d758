// Stand-in for NodeCanvas.Framework (behaviour-tree asset): the blackboard, a flow graph's named variables.
using System.Collections.Generic;
using UnityEngine;

namespace NodeCanvas.Framework
{
    public class Blackboard : MonoBehaviour
    {
        private readonly Dictionary<string, object> _variables = new Dictionary<string, object>();

        public void SetValue(string name, object value)
        {
            _variables[name] = value;
        }
    }
}
