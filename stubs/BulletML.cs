// Stand-in for the BulletML plug-in, which cannot be had here: its two classes as the scripts
// name them. No BulletML is interpreted, so an enabled source fires nothing.
using UnityEngine;

// Fires its pattern while enabled.
public class BulletSourceScript : MonoBehaviour
{
    public TextAsset xmlFile;
}

public class BulletScript : MonoBehaviour
{
    public int Damage;
}
