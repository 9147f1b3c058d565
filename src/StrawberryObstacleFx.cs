/*
 * Plays the assigned particle effect whenever OnPlayerHit is invoked on this object.
 */
using UnityEngine;

[AddComponentMenu("TorroVex/Obstacles/StrawberryObstacleFx")]
public class StrawberryObstacleFx : MonoBehaviour
{

  public ParticleSystem obstacleFx;

  void OnPlayerHit()
  {
    obstacleFx.Play();
  }
}
