/*
 * Moves the player with physics forces. A and D push sideways, and Space pushes up only while a
 * downward ray finds Ground within 1.2 units.
 */
using UnityEngine;

public class MovePlayer0 : MonoBehaviour
{
public Rigidbody2D Rig;
public LayerMask Ground;
public bool Grounded;

public Camera Cam;

public float moveSpeed = 5f;

public float jumpAmount = 10f;

public float gDrag = 1f;
public float aDrag = 5f;

public GameObject player;
public float remainingHearts;
public LayerMask Damage;

    /// <summary>
    /// Sets ground drag, locks rotation, doubles gravity and keeps the player through scene loads.
    /// </summary>
    void Start() 
    {
        remainingHearts = 5;
        Rig.drag = gDrag;
        Rig.freezeRotation = true;
        Rig.gravityScale = 2;
        DontDestroyOnLoad(player);
    }

    void Update()
  {
    Grounded = Physics2D.Raycast(transform.position, Vector2.down, 1.2f, Ground);
    if (Input.GetKey(KeyCode.D))
    {
        // The force is scaled by frame time, so the push adds up to about moveSpeed per second at
        // any frame rate. D wins when both keys are held.
        Rig.AddForce(Vector2.right * Time.deltaTime * moveSpeed);
    }
    else if (Input.GetKey(KeyCode.A))
    {
        Rig.AddForce(Vector2.left * Time.deltaTime * moveSpeed);
    }

    // Upward force is added on every frame that Space is held while grounded, not once per press.
    if (Input.GetKey(KeyCode.Space) && Grounded == true)
    {
        Rig.AddForce(Vector2.up * Time.deltaTime * jumpAmount);
    }
  }
}
