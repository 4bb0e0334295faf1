using UnityEngine;

public class Destroyer : MonoBehaviour {

  // Use this for initialization
  void Start() {

  }

  void OnTriggerEnter(Collider cold) {
    // Only these tags are despawned, and only when they carry an Obstacle.
    if (cold.CompareTag("Obstacle") || cold.CompareTag("Booster") || cold.CompareTag("Coin")) {
      if (cold.GetComponent<ColorTunnel.Obstacle>()) {
        cold.GetComponent<ColorTunnel.Obstacle>().DespawnMe();
      }
    }
  }

  private void OnCollisionEnter2D(Collision2D cold) {

  }
}
