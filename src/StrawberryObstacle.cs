/*
 * Data-only component: the evade moves that get past this obstacle and an evade time.
 */
using UnityEngine;

[AddComponentMenu("TorroVex/Obstacles/StrawberryObstacle")]
public class StrawberryObstacle : MonoBehaviour 
{
  public StrawberryCharacter.Evade[] validEvadeMoves;
  public float evadeTime = 0.15f;
}
