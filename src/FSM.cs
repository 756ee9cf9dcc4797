using UnityEngine;

/// <summary>
/// Base state machine: Start calls Initialize, Update calls FSMUpdate and FixedUpdate calls
/// FSMFixedUpdate. Subclasses override only these hooks.
/// </summary>
public class FSM : MonoBehaviour
{
    protected Transform playerTransform; // the transform of the player

    protected virtual void Initialize() { }
    protected virtual void FSMUpdate() { }

    protected virtual void FSMFixedUpdate() { }

    // Use this for initialization  
    void Start()
    {
        Initialize();
    }

    // Update is called once per frame   
    void Update()
    {
        FSMUpdate();
    }

    void FixedUpdate()
    {
        FSMFixedUpdate();
    }
}
