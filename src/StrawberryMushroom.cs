/*
 * Plays the mushroom's bounce animation and its optional particle effect, the same way whether
 * something jumps on the mushroom or the player hits it.
 */
using UnityEngine;

[AddComponentMenu("TorroVex/Obstacles/StrawberryMushroom")]
public class StrawberryMushroom : MonoBehaviour
{
  public const string jumpUpAnimation = "OnJumpUp";
  public Animation mushroomAnimation;
  public ParticleSystem mushroomFx;

  void OnJumpOnMushroom()
  {
    mushroomAnimation.Play(jumpUpAnimation, PlayMode.StopAll);
    // Rewinding to zero makes the clip start over even if it is already playing, so each bounce
    // shows from its first frame.
    mushroomAnimation[jumpUpAnimation].normalizedTime = 0.0f;
    if (mushroomFx != null)
    {
      mushroomFx.Play();
    }
  }

  void OnPlayerHit()
  {
    mushroomAnimation.Play(jumpUpAnimation, PlayMode.StopAll);
    mushroomAnimation[jumpUpAnimation].normalizedTime = 0.0f;
    if (mushroomFx != null)
    {
      mushroomFx.Play();
    }
  }
}
