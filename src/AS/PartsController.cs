using System.Collections.Generic;
using UnityEngine;

namespace AS
{
    /// <summary>
    /// On each part prefab: the bones its skinned mesh binds to, by name.
    /// </summary>
    public class PartsController : CommonBehaviour
    {
        public List<string>         BoneNameList = new List<string>();
        public string               RootBoneName;
        public SkinnedMeshRenderer  SkinnedMeshRenderer;
    }
}
