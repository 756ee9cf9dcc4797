using UnityEngine;

public class EnemyStats : MonoBehaviour
{
    /// <summary>
    /// Counts toward a wave's strength budget in WaveController. It must be positive, or the spawn
    /// loop there never ends.
    /// </summary>
    public int dangerValue = 1;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
