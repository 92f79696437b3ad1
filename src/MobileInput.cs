using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    /// <summary>
    /// Pager for a horizontal strip of 1920-unit pages. A drag is locked to vertical or horizontal
    /// once it leaves the deadzone, and the strip snaps to a page on release.
    /// </summary>
    internal class MobileInput : MonoBehaviour
    {

        private bool inputDetected = false; //detects whether input has been found
        private Vector2 firstPressCoords = new Vector2();
        private Vector2 thisFramePos = new Vector2();
        private Vector2 lastFramePos = new Vector2();

        private Vector2 tempPressPosMouse = new Vector2();
        private Vector2 tempSwipeMouse = new Vector2();

        private float pressDistance = 0; //float to keep track of the distance between the two vector2's
        private const int CONST_NO_LOCK = 0;
        private const int CONST_LOCK_VERTICAL = 1;
        private const int CONST_LOCK_HORIZONTAL = 2;
        private int lockDirection = 0;
        public RectTransform sliderRect;

        private float touchDeadzone = 15.0f; //how much deviation from the divider to say it's a swipe not a vertical scroll
        private float friction = 0.8f; //friction to slow the slider down once finger has been released
        private float swipeThreshold = 3f;
        private Vector2 screenVelocity;
        private float snapTime = 0.4f; // tweening the screen between pages.

        private float snapToX;
        private float currentX;
        private float currentY;
        private float percentageToNextScreen;
        private float t;

        public int currentScreen;

        private bool beingMoved;
        public bool useTouch;
        private Touch touch;

        UI ui;

        // Use this for initialization
        void Start()
        {
            ui = GameObject.Find("UI").GetComponent<UI>();
        }

        // Update is called once per frame
        void Update()
        {
            Swipe();
        }

        public void Swipe()
        {
            if (Input.GetMouseButtonDown(0) && inputDetected == false)
            {
                useTouch = false;

                firstPressCoords = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                inputDetected = true;
                lockDirection = CONST_NO_LOCK;
            }


            if (inputDetected)
            {
                thisFramePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

                //calculates how far away finger has moved from original touch
                pressDistance = Vector2.Distance(firstPressCoords, thisFramePos);

                if (lockDirection == CONST_NO_LOCK)
                {
                    //player has moved pass the deadzone and the slider hasn't been locked to vertical or horizontal
                    if (pressDistance > touchDeadzone)
                    {

                        tempPressPosMouse = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                        // The normalised offset gives the lock direction. Lock applies when the
                        // other axis is under 0.5, about 30 degrees from that axis; diagonal moves
                        // stay unlocked.
                        tempSwipeMouse = new Vector2(tempPressPosMouse.x - firstPressCoords.x, tempPressPosMouse.y - firstPressCoords.y);

                        tempSwipeMouse.Normalize();


                        //if the user is swiping vertically
                        if (tempSwipeMouse.y > 0 || tempSwipeMouse.y < 0)
                        {
                            if (tempSwipeMouse.x > -0.5 && tempSwipeMouse.x < 0.5)
                            {
                                lockDirection = CONST_LOCK_VERTICAL;
                                //lock slider to vertical
                            }
                        }
                        //if the user is swiping horizontally
                        if (tempSwipeMouse.x > 0 || tempSwipeMouse.x < 0)
                        {
                            if (tempSwipeMouse.y > -0.5 && tempSwipeMouse.y < 0.5)
                            {
                                beingMoved = true;
                                //if within the horizontal threshold
                                //lock slider to horizontal
                                lockDirection = CONST_LOCK_HORIZONTAL;
                            }

                        }
                    }
                }

                else if (lockDirection == CONST_LOCK_HORIZONTAL)
                {
                    // lastFramePos is the previous frame's position, or from the last gesture on
                    // the first locked frame, since it is updated every frame while input is
                    // active.
                    float mouseDiff = lastFramePos.x - thisFramePos.x;
                    sliderRect.localPosition = sliderRect.localPosition - new Vector3(mouseDiff, 0, 0);
                    screenVelocity = new Vector2(mouseDiff, 0);
                    // The damping factor is friction raised to deltaTime; at 60 fps that is
                    // 0.8^(1/60), about 0.996, so it barely reduces the value.
                    screenVelocity *= Mathf.Pow(friction, Time.deltaTime);
                    currentX = sliderRect.localPosition.x;
                    t = 0f;
                    //work out the percentage of the way towards the next screen

                    float tempSliderWidth = sliderRect.rect.width; //how many pixels the screen width is
                    float tempDistance = snapToX - currentX;
                    // Example: snapToX -1920, currentX -960, width 1920 gives 50.
                    percentageToNextScreen = (tempDistance / tempSliderWidth) * 100;
                }
                lastFramePos = thisFramePos;
            }

            if (Input.GetMouseButtonUp(0))
            {
                ScreenReleased();
            }
            // Snapping runs only while no horizontal drag is in progress, so the tween does not
            // fight the finger.
            if (!beingMoved)
            {
                UpdateScreenPosition();
            }
        }

        private void ScreenReleased()
        {

            inputDetected = false;
            beingMoved = false;
            useTouch = false;

            //if the velocity is over the threshold OR if the user has been filling in the percentage bar
            if (screenVelocity.x > swipeThreshold || percentageToNextScreen > 50)
            {
                //get the amount of training screens
                int amountOfScreens = sliderRect.transform.childCount - 1;
                if (currentScreen == amountOfScreens - 1)
                {
                    MoveToScreen(currentScreen);
                }
                else
                {
                    MoveToScreen(currentScreen + 1);
                }
            }

            // This check is separate from the forward one, so one release could move forward and
            // then back.
            if (screenVelocity.x < -swipeThreshold || percentageToNextScreen < -50)
            {
                if (currentScreen == 0)
                {
                    MoveToScreen(currentScreen);
                }
                else
                {
                    MoveToScreen(currentScreen - 1);
                }
            }
            percentageToNextScreen = 0;
            screenVelocity = Vector2.zero;
        }

        public void MoveToScreen(int screenVal)
        {
            // Pages are assumed to be 1920 wide. Screen 2 gives -3840.
            snapToX = 0 - 1920 * screenVal;
            currentX = sliderRect.localPosition.x;
            t = 0f;
            currentScreen = screenVal;
        }

        private void UpdateScreenPosition()
        {
            // Because currentX and t are reset by MoveToScreen, this Lerp runs at a constant speed
            // over snapTime (0.4 s). t may go slightly past 1, and Vector3.Lerp clamps it.
            sliderRect.localPosition = Vector3.Lerp(new Vector3(currentX, currentY, 0), new Vector3(snapToX, currentY, 0), t);

            if (t < 1)
            {
                t += Time.deltaTime / snapTime;
            }
        }
    }
}
