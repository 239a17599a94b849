// Stand-in for the publisher SDK's analytics module manager (outside SDK, not rebuilt): logs each module entered.
using UnityEngine;

namespace Alrolia
{
    public class ModuleManager
    {
        public static readonly ModuleManager Instance = new ModuleManager();

        public void EnterModule(string name, bool isNewwave = true)
        {
            Debug.Log("module " + name);
        }
    }
}
