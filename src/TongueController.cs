/*
 * Animates a tongue through its x-scale. GrowTongueTrigger starts growth and enables the collider.
 * Update then grows the scale at TONGUE_GROW_SPEED up to MAX_TONGUE_LENGTH and shrinks it at
 * TONGUE_DECREASE_SPEED back to zero. Striking a Destructible object reports to GameController,
 * calls Hit on it and starts retraction at once with the collider disabled.
 */
using UnityEngine;

public class TongueController : MonoBehaviour
{
    [SerializeField] private GameObject player;
    [SerializeField] private GameObject game;

    [SerializeField] private float MAX_TONGUE_LENGTH = 1f;
    [SerializeField] private float TONGUE_GROW_SPEED = 50f;
    [SerializeField] private float TONGUE_DECREASE_SPEED = 30f;
    [SerializeField] private AudioClip tongueSound;

    /// <summary>
    /// Starts as IN_MOUTH, the enum's first value, so nothing moves until GrowTongueTrigger.
    /// </summary>
    private TongueState tongueState;
    private float MIN_TONGUE_LENGTH = 0f;

    void Awake() {
        // The collider stays off until a tongue is launched, so an idle tongue cannot hit
        // anything.
        GetComponent<BoxCollider2D>().enabled = false;
    }

    void Update() {
        updateTongue(Time.deltaTime);
    }

    public void GrowTongueTrigger() {
        tongueState = TongueState.GROWING;
        GetComponent<BoxCollider2D>().enabled = true;
        player.GetComponent<AudioSource>().PlayOneShot(tongueSound);
    }
    
    private void decreaseTongueTrigger() {
        tongueState = TongueState.DECREASING;
        GetComponent<BoxCollider2D>().enabled = false;
    }

    /// <summary>
    /// Example with MAX 1 and a 0.016 second frame: growth steps by 0.8, giving 0.8, then a clamp
    /// to 1, then a switch to DECREASING. Shrinking then steps by 0.48, giving 0.52, 0.04, 0, and
    /// finally IN_MOUTH.
    /// </summary>
    private void updateTongue(float deltaTime) {
        if (tongueState == TongueState.GROWING) {
            float scaleChange = TONGUE_GROW_SPEED * deltaTime;

            // Reaching full length this way switches to DECREASING without disabling the collider,
            // so the tongue can still hit while retracting.
            if (transform.localScale.x == MAX_TONGUE_LENGTH) tongueState = TongueState.DECREASING;
            else if (transform.localScale.x + scaleChange < MAX_TONGUE_LENGTH) transform.localScale = new Vector3(transform.localScale.x + scaleChange, 1, 1);
            else if (transform.localScale.x + scaleChange > MAX_TONGUE_LENGTH) transform.localScale = new Vector3(MAX_TONGUE_LENGTH, 1, 1);

        } else if (tongueState == TongueState.DECREASING) {
            float scaleChange = TONGUE_DECREASE_SPEED * deltaTime;

            if (transform.localScale.x > MIN_TONGUE_LENGTH && transform.localScale.x - scaleChange > 0f) transform.localScale = new Vector3(transform.localScale.x - scaleChange, 1, 1);
            else if (transform.localScale.x > MIN_TONGUE_LENGTH && transform.localScale.x - scaleChange <= 0f) transform.localScale = new Vector3(0, 1, 1);
            else tongueState = TongueState.IN_MOUTH;

        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Only Destructible tags count; the game is notified before the obstacle's Hit runs.
        if (collision.gameObject.CompareTag("Destructible"))
        {
            if (collision.gameObject.GetComponent<DestructibleObstacleController>().golden)
            {
                game.GetComponent<GameController>().HitGoldenSnake();
            }
            else
            {
                game.GetComponent<GameController>().HitSnake();
            }

            collision.gameObject.GetComponent<DestructibleObstacleController>().Hit();
            decreaseTongueTrigger();
        }
    }

    private enum TongueState {
        IN_MOUTH,
        GROWING,
        DECREASING
    }
}
