/*
 * Turns touch swipes and arrow or space key presses into tile moves on the game model, allowed in
 * the WaitingForInput state or, during tutorial input, only for the move the current tutorial
 * phase expects. A touch can trigger at most one move: canGetSwiped drops when a swipe fires and
 * comes back when the touch ends, is cancelled or a new one begins. Both methods read Unity's
 * per-frame input, so they act only in frames where they are called.
 */
using UnityEngine;

public class DalverelPlayerControls
{
		private static float fingerStartTime = 0.0f;
		private static Vector2 fingerStartPos = Vector2.zero;
	
		/// <summary>
		/// Set at touch start and cleared on cancel or on a tutorial tap, which stops that touch
		/// from also swiping.
		/// </summary>
		private static bool isSwipe = false;
		private static float minSwipeDirectionRatio = 20f;
		/// <summary>
		/// Thresholds in screen pixels and seconds: a move needs more than 30 pixels of travel
		/// within 0.45 s of the touch starting.
		/// </summary>
		private static float minSwipeDist = 30f;
		private static float maxSwipeTime = 0.45f;
		
		public static bool canGetSwiped = true;

		public static void checkForSwipe ()
		{
			if(Input.touchCount>0) {
				foreach(Touch touch in Input.touches){
					switch(touch.phase)
                    {
						// A new touch resets the start time and position and allows one swipe
						// again.
						case TouchPhase.Began:
							/* this is a new touch */
							isSwipe = true;
							canGetSwiped = true;
							fingerStartTime = Time.time;
							fingerStartPos = touch.position;
							break;
            case TouchPhase.Canceled:
                isSwipe = false;
                if (!canGetSwiped)
                {
                    canGetSwiped = true;
                }
                break;
            case TouchPhase.Ended:
                /* The touch has ended */
                if (DalverelGameModel.state == DalverelGameModel.State.WaitingForTutorialInput)
                {
                    // In the tutorial, lifting a finger counts as the tap for phases below 3 and
                    // phase 7.
                    if (DalverelTutorial.currentPhase < 3 || DalverelTutorial.currentPhase == 7)
                    {
                        isSwipe = false;
                        DalverelTutorial.Instance.inputReceived();
                    }
                }
                if (!canGetSwiped)
                {
                    canGetSwiped = true;
                }
                break;
						case TouchPhase.Moved:
							/* finger is tracking while touching screen, check for swipe */
							float gestureTime = Time.time - fingerStartTime;
							float gestureDist = (touch.position - fingerStartPos).magnitude;

							// Checked on every movement update, so a swipe fires as soon as the
							// finger passes 30 pixels while still under 0.45 s; later movement of
							// the same touch does nothing because canGetSwiped is cleared.
							if(canGetSwiped && isSwipe && gestureTime < maxSwipeTime && gestureDist > minSwipeDist){
								Vector2 direction = touch.position - fingerStartPos;
								Vector2 swipeType = Vector2.zero;
								canGetSwiped = false;
								// The larger axis wins; a travel of (50, -20) gives (1, 0), a
								// right swipe, and equal axes count as vertical.
								if(Mathf.Abs(direction.x) > Mathf.Abs(direction.y)){
									/* the swipe is horizontal */
									swipeType = Vector2.right * Mathf.Sign(direction.x);
								} else {
									/* the swipe is vertical */
									swipeType = Vector2.up * Mathf.Sign(direction.y);
								}
								
								// In the tutorial, right works only in phase 4 and left never; up
								// works in phases 5 and 6, down in phase 3, and each such move
								// also reports input to the tutorial.
								if(swipeType.x!= 0.0f){
										if (swipeType.x > 0.0f) {
												/* swipe right action */
                        if (DalverelGameModel.state == DalverelGameModel.State.WaitingForInput)
                        {
                            DalverelGameModel.Instance.MoveTilesRight();
                        }
                        else if (DalverelGameModel.state == DalverelGameModel.State.WaitingForTutorialInput && DalverelTutorial.currentPhase == 4)
                        {
                            DalverelGameModel.Instance.MoveTilesRight();
                            DalverelTutorial.Instance.inputReceived();
                        }
										} else {
												/* swipe left action */
                        if (DalverelGameModel.state == DalverelGameModel.State.WaitingForInput)
                        {
                            DalverelGameModel.Instance.MoveTilesLeft();
                        }
										}
								}
								
								if(swipeType.y!=0.0f){
										if (swipeType.y > 0.0f) {
												/* swipe up action */
                        if (DalverelGameModel.state == DalverelGameModel.State.WaitingForInput)
                        {
                            DalverelGameModel.Instance.MoveTilesUp();
                        }
                        else if (DalverelGameModel.state == DalverelGameModel.State.WaitingForTutorialInput)
                        {
                            if (DalverelTutorial.currentPhase == 5 || DalverelTutorial.currentPhase == 6)
                            {
                                DalverelGameModel.Instance.MoveTilesUp();
                                DalverelTutorial.Instance.inputReceived();
                            }
                        }
										} else {
												/* swipe down action */
                        if (DalverelGameModel.state == DalverelGameModel.State.WaitingForInput)
                        {
                            DalverelGameModel.Instance.MoveTilesDown();
                        }
                        else if (DalverelGameModel.state == DalverelGameModel.State.WaitingForTutorialInput && DalverelTutorial.currentPhase == 3)
                        {
                            DalverelGameModel.Instance.MoveTilesDown();
                            DalverelTutorial.Instance.inputReceived();
                        }
										}
								}
							}
							break;
					}
				}
			}
		}
			
		/// <summary>
		/// Mirrors the swipe rules for arrow keys, handling at most one key per frame in the order
		/// left, right, up, down, space.
		/// </summary>
		public static void checkForKeypress ()
		{
				if (Input.GetKeyDown (KeyCode.LeftArrow)) {
						/* swipe left action */
						if (DalverelGameModel.state == DalverelGameModel.State.WaitingForInput) {
								DalverelGameModel.Instance.MoveTilesLeft ();
						}
				} else if (Input.GetKeyDown (KeyCode.RightArrow)) {
						/* swipe right action */
						if (DalverelGameModel.state == DalverelGameModel.State.WaitingForInput) {
								DalverelGameModel.Instance.MoveTilesRight ();
						} else if (DalverelGameModel.state == DalverelGameModel.State.WaitingForTutorialInput && DalverelTutorial.currentPhase == 4) {
								DalverelGameModel.Instance.MoveTilesRight ();
								DalverelTutorial.Instance.inputReceived ();
						}
				} else if (Input.GetKeyDown (KeyCode.UpArrow)) {
						/* swipe up action */
						if (DalverelGameModel.state == DalverelGameModel.State.WaitingForInput) {
								DalverelGameModel.Instance.MoveTilesUp ();
						} else if (DalverelGameModel.state == DalverelGameModel.State.WaitingForTutorialInput) {
								if (DalverelTutorial.currentPhase == 5 || DalverelTutorial.currentPhase == 6) {
										DalverelGameModel.Instance.MoveTilesUp ();
										DalverelTutorial.Instance.inputReceived ();
								}
						}
				} else if (Input.GetKeyDown (KeyCode.DownArrow)) {
						/* swipe down action */
						if (DalverelGameModel.state == DalverelGameModel.State.WaitingForInput) {
								DalverelGameModel.Instance.MoveTilesDown ();
						} else if (DalverelGameModel.state == DalverelGameModel.State.WaitingForTutorialInput && DalverelTutorial.currentPhase == 3) {
								DalverelGameModel.Instance.MoveTilesDown ();
								DalverelTutorial.Instance.inputReceived ();
						}
				} else if (Input.GetKeyDown (KeyCode.Space)) {
						/* guess phase generic */
						if (DalverelGameModel.state == DalverelGameModel.State.WaitingForTutorialInput) {
								// Space stands in for the tutorial tap in the same phases as a
								// touch ending.
								if (DalverelTutorial.currentPhase < 3 || DalverelTutorial.currentPhase == 7) {
										DalverelTutorial.Instance.inputReceived ();
								}
						}
				}
		}	
}
