/*
 * Turns the first touch on mobile platforms, or the left mouse button elsewhere, into start,
 * change and end events and passes each one to every callback in inputEvent. A single instance is
 * found or created on demand and kept across scenes, and duplicates destroy themselves in Awake.
 * The static disable flag only blocks new gestures from starting, so one already under way still
 * reports its changes and its end.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class InputManager : MonoBehaviour
{
    public static bool disable;
    public List<Action<InputEventDescriptor>> inputEvent = new List<Action<InputEventDescriptor>>();

    bool touchInput;

    static InputManager instance_;
    static bool destroyed;

    bool inputStarted;
    bool mousePressed;

    private Vector3 lastInputPosition;

    /// <summary>
    /// Listeners are called in list order with the same descriptor object, so a Use() call made by
    /// an earlier listener is visible to later ones.
    /// </summary>
    public void PushEvent(InputEventDescriptor val)
    {
        foreach (var act in inputEvent)
        {
            act(val);
        }
    }

    /// <summary>
    /// Returns null outside play mode or after quit; otherwise it reuses the cached instance, then
    /// any instance in the scene, and only then creates one kept through DontDestroyOnLoad.
    /// </summary>
    public static InputManager instance
    {
        get
        {
            if (!Application.isPlaying || destroyed)
            {
                return null;
            }

            if (!instance_)
            {
                instance_ = FindObjectOfType<InputManager>();

                if (!instance_)
                {
                    instance_ = new GameObject("#InputManager").AddComponent<InputManager>();
                    DontDestroyOnLoad(instance_);
                }
            }

            return instance_;
        }
    }

    void OnApplicationQuit()
    {
        destroyed = true;
    }

    void Awake()
    {
        // A second InputManager in a scene removes its own GameObject, leaving the cached instance
        // as the only source of events.
        if (InputManager.instance != this)
        {
            Destroy(gameObject);
            return;
        }

        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
            case RuntimePlatform.WP8Player:
                touchInput = true;
                break;
            default:
                touchInput = false;
                break;
        }
    }

    void Update()
    {
        if (touchInput)
        {
            // Only the first touch is read; any other fingers are ignored.
            if (Input.touches.Length > 0)
            {
                Touch touchInfo = Input.touches[0];

                switch (touchInfo.phase)
                {
                    case TouchPhase.Began:
                    {
                        if (disable)
                        {
                            return;
                        }

                        inputStarted = true;
                        PushEvent(new InputEventDescriptor(InputEventDescriptor.Type.InputStart, touchInfo.position, touchInfo.deltaPosition));
                    }
                    break;

                    case TouchPhase.Ended:
                    case TouchPhase.Canceled:
                    {
                        // Ends and moves of a touch whose start was blocked by disable are
                        // dropped.
                        if (!inputStarted)
                        {
                            return;
                        }

                        inputStarted = false;
                        PushEvent(new InputEventDescriptor(InputEventDescriptor.Type.InputEnd, touchInfo.position, touchInfo.deltaPosition));
                    }
                    break;

                    case TouchPhase.Moved:
                    {
                        if (!inputStarted)
                        {
                            return;
                        }

                        PushEvent(new InputEventDescriptor(InputEventDescriptor.Type.InputChanged, touchInfo.position, touchInfo.deltaPosition));
                    }
                    break;
                }
            }
        }
        else
        {

            if (Input.GetMouseButtonDown(0) )
            {
                // This return also skips the release and drag checks below for the current frame.
                if (disable)
                {
                    return;
                }

                inputStarted = true;
                lastInputPosition = Input.mousePosition;
                mousePressed = true;
                PushEvent(new InputEventDescriptor(InputEventDescriptor.Type.InputStart,Input.mousePosition, Vector2.zero));
            }

            if (Input.GetMouseButtonUp(0))
            {
                if (!inputStarted)
                {
                    return;
                }

                inputStarted = false;
                PushEvent(new InputEventDescriptor(InputEventDescriptor.Type.InputEnd, Input.mousePosition, Vector2.zero));
            }

            if (mousePressed)
            {
                if (!inputStarted)
                {
                    return;
                }

                // The delta is this frame's mouse position minus the last reported one, so events
                // are pushed only when the pointer actually moves.
                if (lastInputPosition != Input.mousePosition)
                {
                    PushEvent(new InputEventDescriptor(InputEventDescriptor.Type.InputChanged,  Input.mousePosition, Input.mousePosition - lastInputPosition));
                    lastInputPosition = Input.mousePosition;
                }
            }

        }
    }


}
