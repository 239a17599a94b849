// Stand-in for the publisher SDK's analytics module manager (outside SDK, not rebuilt): records and logs each module entered.
using System.Collections.Generic;
using UnityEngine;

namespace Alrolia
{
    public class ModuleManager
    {
        public static readonly ModuleManager Instance = new ModuleManager();
        public readonly List<string> entered = new List<string>();

        public void EnterModule(string name, bool isNewwave = true)
        {
            entered.Add(name);
            Debug.Log("module " + name);
        }
    }
}
