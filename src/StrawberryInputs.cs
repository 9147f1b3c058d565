/// <summary>
/// Turns held keyboard keys into one-shot direction events and a tilt value that eases back to
/// rest, once per frame while the game is running and not paused. Update adds each held arrow or
/// WASD key to deltaX and deltaY, picks a direction from them, and sends an OnInput message to its
/// own GameObject when the magnitude first crosses endInputZone. It then latches waitClear until
/// every direction key is released. The game-flow handlers above Update set isRunning,
/// showStartScene and tutorialActive, which decide whether Update does any work.
/// </summary>
[UnityEngine.AddComponentMenu("TorroVex/Player/StrawberryInputs")]
public class StrawberryInputs : UnityEngine.MonoBehaviour
{
    public enum Direction
    {
        None,
        Up,
        Down,
        Right,
        Left
    }

    protected static bool isiPad;

    /// <summary>
    /// Magnitude thresholds: above beginInputZone a direction is picked, and reaching endInputZone
    /// from below fires the event.
    /// </summary>
    protected static float beginInputZone = 0.02f;
    protected static float endInputZone = 0.05f;
    protected static float tiltSmooth = 8f;

    protected static float tiltLoInputZone = 0.08f;
    protected static float tiltHiInputZone = 0.12f;
    protected static float tiltRelLoInputZone = 0.04f;
    protected static float tiltRelHiInputZone = 0.16f;

    /// <summary>
    /// Direction input built up while keys are held, cleared after each fired event and whenever no
    /// direction key is down.
    /// </summary>
    protected float deltaX;
    protected float deltaY;
    /// <summary>
    /// Magnitude from the previous frame, compared against endInputZone so that an event fires only
    /// on the upward crossing.
    /// </summary>
    protected float deltaMag;
    protected Direction dir;
    /// <summary>
    /// Set after an event fires so that held keys add nothing more until all direction keys are
    /// released, giving one event per press.
    /// </summary>
    protected bool waitClear;

    protected float tilt;
    protected float smoothTilt;
    /// <summary>
    /// Rest value that tilt drifts back to when neither tilt key is held.
    /// </summary>
    protected float tiltZero;
    protected float tiltTimer;
    protected float tiltZeroTimer;

    protected bool tiltTimerOn;
    protected bool updateInputs;
    protected bool aiEnabled;
    protected bool beginInputSent;

    protected float tiltSlider;

    protected bool isRunning;
    protected bool showStartScene;
    protected bool tutorialActive;

    private void StartGame(StrawberryGame.StartGameFlags flags)
    {
        showStartScene = ((flags & StrawberryGame.StartGameFlags.ShowStartScene) == StrawberryGame.StartGameFlags.ShowStartScene);
    }

    /// <summary>
    /// When a start scene is shown, running stays false until OnEndStartScene sets it.
    /// </summary>
    private void StartRunning()
    {
        isRunning = !showStartScene;
    }

    private void EndRunning()
    {            
        tutorialActive = false;
        isRunning = false;
    }

    private void OnEndStartScene()
    {
        isRunning = true;
    }

    private void OnTutorialBegin()
    {
        tutorialActive = true;
    }

    private void OnTutorialEnd()
    {
        tutorialActive = false;
    }

    private void Awake()
    {
        isRunning = false;
    }

    private void Update()
    {
        bool inputsActive = true;
        bool countDownPaused = false;

        bool paused = TimeManager.Instance.MasterSource.IsPaused;
        if (tutorialActive)
        {
            UIIngamePage ingamePage = UIManager.Instance.ActivePage.gameObject.GetComponent<UIIngamePage>();
            if (ingamePage != null)
            {
                countDownPaused = ingamePage.GetCountdown().gameObject.activeInHierarchy;
            }
        }

        // Skip the frame when paused, when time is nearly frozen outside the tutorial, when not
        // running, or while the tutorial countdown is visible; deltaX, deltaY and tilt keep their
        // values.
        if (paused || (!tutorialActive && TimeManager.Instance.MasterSource.TimeMultiplier < 0.0001f) || !isRunning || countDownPaused)
        {
            return;
        }

        // The tutorial advances on UI time, so tilt still moves while the master time source may
        // be slowed.
        float deltaTime = (tutorialActive) ? UIManager.Instance.UITimeSource.DeltaTime : TimeManager.Instance.MasterSource.DeltaTime;

        bool dirDownDetected = false;
        bool tiltDetected = false;

        if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.UpArrow) || UnityEngine.Input.GetKey(UnityEngine.KeyCode.W))
        {
            if (!waitClear)
            {
                deltaY += 1.0f;
            }
            dirDownDetected |= true;
        }

        if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.DownArrow) || UnityEngine.Input.GetKey(UnityEngine.KeyCode.S))
        {
            if (!waitClear)
            {
                deltaY -= 1.0f;
            }
            dirDownDetected |= true;
        }

        if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.RightArrow) || UnityEngine.Input.GetKey(UnityEngine.KeyCode.D))
        {
            if (!waitClear)
            {
                deltaX += 1.0f;
            }
            dirDownDetected |= inputsActive;
        }

        if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.LeftArrow) || UnityEngine.Input.GetKey(UnityEngine.KeyCode.A))
        {
            if (!waitClear)
            {
                deltaX -= 1.0f;
            }
            dirDownDetected |= inputsActive;
        }


        // With no direction key held, the release unlocks waitClear and zeroes the build-up.
        // Opposite keys held together cancel to zero but still count as held, so no reset happens.
        if (!dirDownDetected)
        {
            waitClear = false;
            deltaX = 0.0f;
            deltaY = 0.0f;
        }

        if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.C))
        {
            // Tilt moves at two units per second, clamped to ±0.33. For example, with deltaTime
            // 0.02, holding C moves tilt from 0 to 0.04.
            tilt = UnityEngine.Mathf.Clamp(tilt + (deltaTime * 2), -0.33f, 0.33f);
            tiltDetected = true;
        }

        if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.Z))
        {
            tilt = UnityEngine.Mathf.Clamp(tilt - (deltaTime * 2), -0.33f, 0.33f);
            tiltDetected = true;
        }

        // Return to tiltZero if no tilting
        if (!tiltDetected)
        {
            // The falloff steps toward tiltZero at the same rate, and Max or Min stops it there
            // without overshoot. For example, tilt -0.03 with tiltZero 0 and deltaTime 0.02 gives
            // falloff -0.04, and Min(0, 0.01) leaves tilt at 0.
            float tiltFalloff = UnityEngine.Mathf.Sign(tilt - tiltZero) * (deltaTime * 2);

            if (tiltFalloff >= 0)
            {
                tilt = UnityEngine.Mathf.Max(tiltZero, tilt - tiltFalloff);
            }
            else
            {
                tilt = UnityEngine.Mathf.Min(tiltZero, tilt - tiltFalloff);
            }
        }

        float tempMag = UnityEngine.Mathf.Sqrt(deltaX * deltaX + deltaY * deltaY);
        Direction tempDir = Direction.None;

        if (tempMag > StrawberryInputs.beginInputZone)
        {
            float absX = UnityEngine.Mathf.Abs(deltaX);
            float absY = UnityEngine.Mathf.Abs(deltaY);

            // Determine new direction
            if (isiPad && deltaY > 0)
            {
                if (absX > float.Epsilon)
                {
                    float theta = UnityEngine.Mathf.Atan(absY / absX);

                    if (theta > 0.9075712040066719)
                    {
                        if (deltaY >= 0)
                        {
                            tempDir = Direction.Up;
                        }
                        else
                        {
                            tempDir = Direction.Down;
                        }
                    }
                    else
                    {
                        if (deltaX >= 0)
                        {
                            tempDir = Direction.Right;
                        }
                        else
                        {
                            tempDir = Direction.Left;
                        }
                    }
                }
                else
                {
                    if (deltaY >= 0)
                    {
                        tempDir = Direction.Up;
                    }
                    else
                    {
                        tempDir = Direction.Down;
                    }
                }
            }
            else
            {
                // The dominant axis wins, and a tie goes to the horizontal direction.
                if (absX >= absY)
                {
                    if (deltaX >= 0)
                    {
                        tempDir = Direction.Right;
                    }
                    else
                    {
                        tempDir = Direction.Left;
                    }
                }
                else
                {
                    if (deltaY >= 0)
                    {
                        tempDir = Direction.Up;
                    }
                    else
                    {
                        tempDir = Direction.Down;
                    }
                }
            }

        }

        // A single key press gives deltaY 1 on its first frame. With the previous magnitude at 0,
        // the up event fires at once.
        if ((deltaMag < StrawberryInputs.endInputZone) && (tempMag >= StrawberryInputs.endInputZone))
        {
            switch (tempDir)
            {
                case Direction.None:
                    // Magnitude at or above endInputZone is also above beginInputZone, so a
                    // direction has already been picked here.
                    DALTETEC.Core.Asserts.Assert(false);
                    break;
                case Direction.Up:
                    gameObject.SendMessage("OnInputUp");
                    break;
                case Direction.Down:
                    gameObject.SendMessage("OnInputDown");
                    break;
                case Direction.Right:
                    gameObject.SendMessage("OnInputRight");
                    break;
                case Direction.Left:
                    gameObject.SendMessage("OnInputLeft");
                    break;
            }

            // Clearing the magnitude means the next frame starts below endInputZone, so a later
            // press can fire again.
            tempDir = Direction.None;
            tempMag = 0f;

            deltaX = deltaY = 0.0f;
            waitClear = true;
        }
        else if ((tempDir != dir) && (dir == Direction.None))
        {
            // Marks that a direction appeared from None without reaching the firing threshold.
            beginInputSent = true;
        }
        // Stored for the next frame's crossing test and None check.
        deltaMag = tempMag;
        dir = tempDir;
    }
}
