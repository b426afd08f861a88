/*
 * Carries one pointer event from InputManager to its listeners: phase, screen position and
 * movement delta, plus a used flag that any listener can set through Use() for later listeners to
 * read.
 */
using UnityEngine;

public class InputEventDescriptor
{
    public enum Type
    {
        InputStart,
        InputEnd,
        InputChanged
    }

    public Type type;
    public Vector2 inputPosition;
    public Vector2 inputDelta;

    bool used_;

    public InputEventDescriptor(InputEventDescriptor.Type type_, Vector2 inputPosition_, Vector2 inputDelta_)
    {
        type = type_;
        inputPosition = inputPosition_;
        inputDelta = inputDelta_;
    }

    public bool used
    {
        get
        {
        	return used_;
        }
    }

    public void Use()
    {
    	used_ = true;
    }
}
