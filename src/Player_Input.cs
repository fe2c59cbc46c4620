/*
 * Polls Unity's legacy Input each frame and raises events when keys and buttons are pressed or
 * released. It also refreshes public fields for held keys, WASD direction and mouse movement that
 * other components read. Button checks run before the WASD and mouse updates, so a handler inside
 * a press event still sees the previous frame's WASD and mouse values.
 */
using System;
using UnityEngine;

public class Player_Input : MonoBehaviour
{
    [HideInInspector] public Vector2Int WASD;
    [HideInInspector] public float mouseDeltaX { get; private set; }
    [HideInInspector] public float mouseDeltaY { get; private set; }
    [HideInInspector] public bool mouseLeftButtonDown;
    [HideInInspector] public bool mouseRightButtonDown;
    [HideInInspector] public bool shiftButtonDown;
    [HideInInspector] public bool isSpacebarDown;

    #region EVENTS

    public event EventHandler OnLeftClickDown;
    public event EventHandler OnRightClickDown;
    public event EventHandler OnRightClickUp;
    public event EventHandler OnSpacebarDown;
    public event EventHandler OnShiftKeyDown;
    public event EventHandler OnShiftKeyUp;
    public event EventHandler OnXKeyDown;
    public event EventHandler OnEKeyDown;
    public event EventHandler OnAlpha1Down;

    #endregion

    // Lock the cursor

    void Start()
    {

        // Locks and hides the cursor from the first frame on.
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

    }

    void Update()
    {
        CheckKeyboardButtons();
        CheckAlphaButtons();
        CheckMouseButtons();
        UpdateWASDInput();
        UpdateMouseInput();

    }

private void CheckAlphaButtons()
    {
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            OnAlpha1Down?.Invoke(this, EventArgs.Empty);
        }
    }


    public void SetIAbilityKey(KeyCode key,IAbility ability)
    {
        // Only Alpha1 is bound and other keys are ignored. Each call adds another subscription, so
        // binding the same ability twice runs its handler twice.
        if (key == KeyCode.Alpha1)
        {
            OnAlpha1Down += ability.OnKeyPressed;
        }
    }

    void CheckKeyboardButtons()
    {

        if (Input.GetKeyDown(KeyCode.Space))
        {
            // Raised before isSpacebarDown is refreshed below, so handlers read the previous
            // frame's held state.
            OnSpacebarDown?.Invoke(this, EventArgs.Empty);
            
        }

        if (Input.GetKeyDown(KeyCode.LeftShift))
            OnShiftKeyDown?.Invoke(this, EventArgs.Empty);

        if (Input.GetKeyUp(KeyCode.LeftShift))
            OnShiftKeyUp?.Invoke(this, EventArgs.Empty);

        if (Input.GetKey(KeyCode.LeftShift)) shiftButtonDown = true; else shiftButtonDown = false;

        // Player_Controller's gravity reads this held state each frame to shorten jumps when space
        // is released.
        if (Input.GetKey(KeyCode.Space)) isSpacebarDown = true; else isSpacebarDown = false;


        if (Input.GetKeyDown(KeyCode.X))
            OnXKeyDown?.Invoke(this, EventArgs.Empty);

        if (Input.GetKeyDown(KeyCode.E))
            OnEKeyDown?.Invoke(this, EventArgs.Empty);
    }
    void CheckMouseButtons()
    {

        // Button 1 is the right mouse button and 0 the left; the held flag changes only after its
        // event is raised.
        if (Input.GetMouseButtonDown(1))
        {
            
            OnRightClickDown?.Invoke(this, EventArgs.Empty);
            mouseRightButtonDown = true;
        }
        if (Input.GetMouseButtonUp(1))
        {
            OnRightClickUp?.Invoke(this, EventArgs.Empty);
            mouseRightButtonDown = false;
        }

        if (Input.GetMouseButtonDown(0))
        {
            OnLeftClickDown?.Invoke(this, EventArgs.Empty);
        }

        if (Input.GetMouseButton(0))
            mouseLeftButtonDown = true;
        
        else
            mouseLeftButtonDown = false;


    }
    void UpdateWASDInput()
    {
        // Rebuilt from zero each frame. Opposite keys cancel, so W with S gives y = 0, and each
        // axis stays within -1 to 1.
        WASD = Vector2Int.zero;
        if (Input.GetKey(KeyCode.W))
        {
            WASD.y += 1;
        }

        if (Input.GetKey(KeyCode.S))
        {
            WASD.y -= 1;
        }

        if (Input.GetKey(KeyCode.D))
        {
            WASD.x += 1;
        }

        if (Input.GetKey(KeyCode.A))
        {
            WASD.x -= 1;
        }
    }
    void UpdateMouseInput()
    {
        // Per-frame axis values, which Player_Controller scales again by rotationSpeed and
        // deltaTime.
        mouseDeltaX = Input.GetAxis("Mouse X");
        mouseDeltaY = Input.GetAxis("Mouse Y");

    }

}
