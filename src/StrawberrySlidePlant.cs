/*
 * Runs a scripted slide for one player passing through this trigger. Entering disables the
 * player's inputs. FixedUpdate then tracks the player's depth along the plant's local z axis: at 6
 * units it sends a slide-start message, and at 13.5 units it sends a jump message carrying a
 * world-space jump point. Both messages go to the player and the camera, once each and in that
 * order. Leaving the trigger, or disabling the component, gives the inputs back.
 */
using UnityEngine;
using TorroVex;
using DALTETEC.Core;

public class StrawberrySlidePlant : MonoBehaviour
{
  protected const float depthBeforeSlide = 6.0f;
  protected const float depthBeforeJump = 13.5f;

  protected StrawberryPlayer playerInside;
  protected bool slideStarted;
  protected bool playerJumped;
  protected Vector3 localJumpPosition;

  void Start()
  {
    RaycastHit hit;
    // Casts 3 units down from local (0, 3, 13.5), hitting only this object's layer, to find the
    // surface point at jump depth.
    Physics.Raycast(transform.TransformPoint(0, 3, depthBeforeJump), Vector3.down, out hit, 3, 1 << gameObject.layer);
    localJumpPosition = transform.InverseTransformPoint(hit.point);
  }

  /// <summary>
  /// A player still inside gets its inputs back; clearing it stops FixedUpdate from driving a
  /// player after the plant is disabled.
  /// </summary>
  void OnDisable()
  {
    if (null != playerInside)
      playerInside.EnableAllInputs();
    playerInside = null;
  }

  void OnTriggerEnter(Collider collider)
  {
    GameObject g = collider.gameObject;
    if (g.CompareTag(Tags.player))
    {
      // Only one player may be inside at a time.
      Asserts.Assert(null == playerInside);
      playerInside = g.GetComponent<StrawberryPlayer>();

      slideStarted = false;
      playerJumped = false;

      playerInside.DisableAllInputs();
    }
  }
  void OnTriggerExit(Collider collider)
  {
    GameObject g = collider.gameObject;
    if (g.CompareTag(Tags.player) && null != playerInside)
    {
      Asserts.Assert(g.GetComponent<StrawberryPlayer>() == playerInside);
      playerInside.EnableAllInputs();
      playerInside.gameObject.SendMessage("OnSlidePlantExit");
      playerInside = null;
    }
  }

  void FixedUpdate()
  {
    if(null == playerInside)
    {
      return;
    }

    float playerZ = transform.InverseTransformPoint(playerInside.rigidbody.position).z;
    if(!slideStarted)
    {
      if(playerZ >= depthBeforeSlide)
      {
        playerInside.gameObject.SendMessage("OnSlidePlantStart");
        StrawberryGame.Instance.playerCamera.gameObject.SendMessage("OnSlidePlantStart");
        slideStarted = true;
      }
    }
    else if(!playerJumped && playerZ >= depthBeforeJump)
    {
      playerInside.gameObject.SendMessage("OnSlidePlantJump", transform.TransformPoint(localJumpPosition));
      StrawberryGame.Instance.playerCamera.gameObject.SendMessage("OnSlidePlantJump");
      playerJumped = true;
    }
  }
}
