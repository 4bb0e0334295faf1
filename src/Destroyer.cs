/*
 * Despawns objects tagged Obstacle, Booster or Coin that enter its trigger, if they have an
 * Obstacle component.
 */
using UnityEngine;

public class Destroyer : MonoBehaviour {

  // Use this for initialization
  void Start() {

  }

  void OnTriggerEnter(Collider other) {
    if (other.CompareTag("Obstacle") || other.CompareTag("Booster") || other.CompareTag("Coin")) {
      if (other.GetComponent<ColorTunnel.Obstacle>()) {
        other.GetComponent<ColorTunnel.Obstacle>().DespawnMe();
      }
    }
  }

  private void OnCollisionEnter2D(Collision2D other) {

  }
}
