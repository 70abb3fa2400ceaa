/*
 * Destroys this trigger object when a ball tagged object enters it, first notifying any
 * OnCollision subscriber.
 */
using System;
using UnityEngine;

public class AddCoin : MonoBehaviour {
    public Action<AddCoin> OnCollision;
    private void OnTriggerEnter2D(Collider2D other) {
        if (other.CompareTag(Constants.BALL_TAG)) {
            if (OnCollision != null) {
                OnCollision(this);
            }
            Destroy(gameObject);
        }
    }
}
