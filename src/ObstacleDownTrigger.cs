/*
 * Sets a StrawberryPlayer's underObstacle flag while its collider is inside this trigger and
 * clears it when the collider leaves; other colliders are ignored.
 */
using UnityEngine;

[AddComponentMenu("TorroVex/Obstacles/ObstacleDownTrigger")]
public class ObstacleDownTrigger : MonoBehaviour
{
  void OnTriggerEnter(Collider collider)
  {
    StrawberryPlayer player = collider.gameObject.GetComponent<StrawberryPlayer>();
    if (player != null)
    {
      player.underObstacle = true;
    }
  }

  void OnTriggerExit(Collider collider)
  {
    StrawberryPlayer player = collider.gameObject.GetComponent<StrawberryPlayer>();
    if (player != null)
    {
      player.underObstacle = false;
    }
  }
}
