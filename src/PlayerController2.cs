using UnityEngine;

public class PlayerController2 : MonoBehaviour
{    
    public int score;
    public float cash;

    public UnityEngine.UI.Text scoreText;
    public UnityEngine.UI.Text cashText;
    public float movementSpeed = 0.1f;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        scoreText.text = "Score: " + score;
       // "#.00" drops the leading zero: 0.5 shows ".50" and 0 shows ".00".
       cashText.text = string.Format("Cash: {0:#.00}$", cash);
    }

    private void FixedUpdate() //used for physics
    {          
        Vector3 mousePos = Input.mousePosition;
        // ScreenToWorldPoint needs a depth. With the camera at z = -10, the ship lands at z = 0.
        mousePos.z = 10.0f;
        transform.position = Camera.main.ScreenToWorldPoint(mousePos);
    }
}
