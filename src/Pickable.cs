/*
 * A collectible that pulses its border and destroys itself when a ball hits it or it drifts off
 * screen. A hit raises OnCollision before playing its clip.
 */
using BallsNBricksFall;
using UnityEngine;

public class Pickable : MonoBehaviour
{
    [SerializeField]
    private AudioClip _clip;
    public System.Action<Pickable, Ball> OnCollision;
    [SerializeField]
    private Transform border;

    private Vector3 startScale;

    private float count;

    public void BallHit(Ball ball, AudioSource source)
    {
        if (OnCollision != null)
            OnCollision(this, ball);

        if (_clip != null)
            source.PlayOneShot(_clip, 0.6f);

        Destroy(gameObject);
    }

    // Use this for initialization
    void Start () {
        // The random starting phase keeps pickups from pulsing in step. The border then swings
        // between 0.9 and 1.1 times its start scale.
        count = Random.Range(0f, Mathf.PI);
        startScale = border.localScale;
    }
	
	// Update is called once per frame
	void Update () {
        count += Time.deltaTime;
        border.localScale = startScale * (1 + .1f * Mathf.Sin(count * 10f));
        if (GameManagerBehaviour.IsOffScreen(transform.position))
            Destroy(gameObject);
    }
}
