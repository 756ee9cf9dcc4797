using UnityEngine;

namespace LorbeNia.SpaceDefense.prototype
{
    public class PatternLibrary : MonoBehaviour
    {
        // BulletML patterns by index: 0 single, 1 cone, 2 side nozzles, 3 triple centre.
        public TextAsset[] xmlFile;
    }
}
