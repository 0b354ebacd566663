// Stand-in for EasyTouch's virtual joystick (EasyJoystick, MovingJoystick): while its JoystickTouch is held
// away from the centre, each frame raises On_JoystickMove (On_JoystickMoveStart first), and On_JoystickMoveEnd
// when it is let go. stubs/Player's `joy` and `joyend` commands hold and release it.
using UnityEngine;

public class MovingJoystick
{
    public string joystickName;
    public Vector2 joystickAxis;
}

public class EasyJoystick : MonoBehaviour
{
    public delegate void JoystickMoveStartHandler(MovingJoystick move);
    public delegate void JoystickMoveHandler(MovingJoystick move);
    public delegate void JoystickMoveEndHandler(MovingJoystick move);

    public static event JoystickMoveStartHandler On_JoystickMoveStart;
    public static event JoystickMoveHandler On_JoystickMove;
    public static event JoystickMoveEndHandler On_JoystickMoveEnd;

    public Vector2 speed = Vector2.one;
    /// <summary>Where the thumb holds the stick, each axis in -1..1; zero when let go.</summary>
    public Vector2 JoystickTouch;
    bool mMoving;

    MovingJoystick Move() { return new MovingJoystick { joystickName = name, joystickAxis = JoystickTouch }; }

    void Update()
    {
        bool held = JoystickTouch.x != 0f || JoystickTouch.y != 0f;
        if (held)
        {
            if (!mMoving && On_JoystickMoveStart != null) On_JoystickMoveStart(Move());
            mMoving = true;
            if (On_JoystickMove != null) On_JoystickMove(Move());
        }
        else if (mMoving)
        {
            mMoving = false;
            if (On_JoystickMoveEnd != null) On_JoystickMoveEnd(Move());
        }
    }
}
