/*
 * Keeps the coin's child particle system stopped until Explode removes the coin's collider, body
 * and light and then plays that particle burst.
 */
using UnityEngine;

public class CoinController : MonoBehaviour
{
    private void Awake()
    {
        // The child named "particles" must exist, or Find returns null and this line throws.
        transform.Find("particles").GetComponent<ParticleSystem>().Stop();
    }

    public void Explode()
    {
        Destroy(GetComponent<Collider2D>());
        Destroy(transform.Find("body").gameObject);
        Destroy(transform.Find("light").gameObject);
        // The coin object itself is not destroyed, so the particle child stays alive to play after
        // the body and light are gone.
        transform.Find("particles").GetComponent<ParticleSystem>().Play();
    }
}
