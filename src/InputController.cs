/*
 * Turns mouse or touch strokes and arrow keys into direction and double-tap events on
 * EventManager, but only while the game is Ongoing or in MainMenu. A press records where the
 * stroke started and a release where it ended; HandleTouchEvent then classifies the stroke as a
 * diagonal swipe or a tap. In MainMenu, a diagonal stroke also presses the play button. A double
 * tap needs two taps in a row, with no more than doubleTapTimer seconds between the first release
 * and the next press.
 */
using UnityEngine;
using UnityEngine.UI;

public enum Directions
{
    None,
    Up,
    Down,
    Left,
    Right
}

public class InputController : MonoBehaviour
{
    /// <summary>
    /// isTouching, timer, tapped and doubletapped carry state from frame to frame and from one
    /// touch to the next.
    /// </summary>
    private bool isTouching;
    private Vector3 firstTouchPosition;
    private Vector3 lastTouchPosition;

    private float timer;
    private bool tapped;
    private bool doubletapped;

    public float doubleTapTimer = 0.2f;

    void Awake()
    {
        timer = 0f;
    }

    void Update()
    {
        if (GameManager.instance.gameState == GameStates.Ongoing || GameManager.instance.gameState == GameStates.MainMenu)
        {
            if (!isTouching)
            {
                // timer only grows while no touch is held, and each press zeroes it, so at a press
                // it holds the time since the last release.
                timer += Time.deltaTime;
            }

            if (Input.GetMouseButtonDown(0))
            {
                // The second press only marks doubletapped; the event fires on its release, and
                // only if that release is also a tap.
                if (timer <= doubleTapTimer)
                {
                    if (tapped)
                    {
                        doubletapped = true;
                    }
                }
                timer = 0f;



                isTouching = true;
                firstTouchPosition = Input.mousePosition;
            }
            if (Input.GetMouseButtonUp(0))
            {
                isTouching = false;
                lastTouchPosition = Input.mousePosition;
                HandleTouchEvent();
            }
            if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                EventManager.TriggerEvent(Events.INPUT, new OnInputModel(Directions.Up));
            }
            if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                EventManager.TriggerEvent(Events.INPUT, new OnInputModel(Directions.Down));
            }
            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                EventManager.TriggerEvent(Events.INPUT, new OnInputModel(Directions.Left));
            }
            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                EventManager.TriggerEvent(Events.INPUT, new OnInputModel(Directions.Right));
            }
            if (Input.GetKeyDown(KeyCode.Space))
            {
                EventManager.TriggerEvent(Events.DOUBLE_TAP, new Model());
            }
        }

    }

    void HandleTouchEvent()
    {
        float x = lastTouchPosition.x - firstTouchPosition.x;
        float y = lastTouchPosition.y - firstTouchPosition.y;

        // A stroke starting in the bottom sixth of the screen (below 320 pixels on a 1920-pixel
        // screen) is ignored. There is no SwipeDistance check here, so even a short diagonal
        // stroke starts the game.
        if (GameManager.instance.gameState == GameStates.MainMenu)
        {
            if (firstTouchPosition.y < Screen.height / 6f)
                return;


            // Quadrants map to directions: up-right is Right, up-left Up, down-left Left and
            // down-right Down. A stroke with x or y exactly 0 matches none of them.
            if (x > 0 && y > 0)
            {
                UiManager.instance.OnPlayButtonClick();
                EventManager.TriggerEvent(Events.INPUT, new OnInputModel(Directions.Right));
            }
            else if (x < 0 && y > 0)
            {
                UiManager.instance.OnPlayButtonClick();
                EventManager.TriggerEvent(Events.INPUT, new OnInputModel(Directions.Up));
            }
            else if (x < 0 && y < 0)
            {
                UiManager.instance.OnPlayButtonClick();
                EventManager.TriggerEvent(Events.INPUT, new OnInputModel(Directions.Left));
            }
            else if (x > 0 && y < 0)
            {
                UiManager.instance.OnPlayButtonClick();
                EventManager.TriggerEvent(Events.INPUT, new OnInputModel(Directions.Down));
            }
            return;
        }

        // Movement under SwipeDistance on both axes counts as a tap; with a 48-pixel threshold, a
        // 30 by 10 pixel stroke is a tap.
        if(Mathf.Abs(x) < GameManager.instance.SwipeDistance && Mathf.Abs(y) < GameManager.instance.SwipeDistance)
        {
            tapped = true;
            if(doubletapped)
            {
                DoubleTapEvent();
                tapped = false;
                doubletapped = false;
            }
        } else
        {
            // A swipe cancels any pending double tap.
            tapped = false;
            doubletapped = false;
            if (x > 0 && y > 0)
            {
                EventManager.TriggerEvent(Events.INPUT, new OnInputModel(Directions.Right));
            }
            else if (x < 0 && y > 0)
            {
                EventManager.TriggerEvent(Events.INPUT, new OnInputModel(Directions.Up));
            }
            else if (x < 0 && y < 0)
            {
                EventManager.TriggerEvent(Events.INPUT, new OnInputModel(Directions.Left));
            }
            else if (x > 0 && y < 0)
            {
                EventManager.TriggerEvent(Events.INPUT, new OnInputModel(Directions.Down));
            }
        }
    }

    public void DoubleTapEvent()
    {
        EventManager.TriggerEvent(Events.DOUBLE_TAP, new Model());
    }
}
