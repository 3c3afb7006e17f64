/*
 * Turns touch swipes and horizontal/vertical axis input into direction events raised through
 * EventManager, with one code per direction for both sources. Update runs the touch check and then
 * the key check on every frame. A touch's Began phase records its start position and time in
 * fields shared by all fingers, and a run of Stationary frames cancels it. Its Ended phase then
 * decides whether it was a swipe and along which axis.
 */
using UnityEngine;

public class InputController : MonoBehaviour {
	public float minSwipeDist = 10.0f;
	public float maxSwipeTime = 5.0f;
	
	float swipeStartTime;
	bool couldBeSwipe;
	Vector2 startPos;
	int stationaryForFrames;
	TouchPhase lastPhase;
	
	void Update() {
		CheckSwipes();
		CheckKeys();
	}
	
	/// <summary>
	/// Counts consecutive Stationary phases from the phase left by the touch handled last: it adds
	/// 1 after a Stationary phase and otherwise restarts at 1. A finger held still right after
	/// Began gives 1, 2, ... 7, so with 6 the seventh such frame returns true.
	/// </summary>
	bool isContinouslyStationary(int frames) {
		if (lastPhase == TouchPhase.Stationary)
			stationaryForFrames++;
		else
			stationaryForFrames = 1;
		
		return stationaryForFrames > frames;
	}
	
	bool isAHorizontalSwipe(Touch touch) {
		float swipeTime    = Time.time - swipeStartTime;
		float swipeDist    = Mathf.Abs(touch.position.x - startPos.x);
		// If either axis passes the distance test, Ended takes the swipe branch, and that branch
		// then picks the larger axis.
		return couldBeSwipe && (swipeTime < maxSwipeTime) && (swipeDist > minSwipeDist);
	}
	
	bool isAVerticalSwipe(Touch touch) {
		float swipeTime    = Time.time - swipeStartTime;
		float swipeDist    = Mathf.Abs(touch.position.y - startPos.y);
		return couldBeSwipe && (swipeTime < maxSwipeTime) && (swipeDist > minSwipeDist);
	}
	
	void CheckSwipes() {
		foreach (Touch touch in Input.touches) {
			switch (touch.phase) {
			case TouchPhase.Began:
				couldBeSwipe = true;
				startPos = touch.position;
				swipeStartTime = Time.time;
				stationaryForFrames = 0;
				break;
			case TouchPhase.Stationary:
				if (isContinouslyStationary(6))
					couldBeSwipe = false;
				
				break;
			case TouchPhase.Ended:
				if ((isAHorizontalSwipe(touch) || isAVerticalSwipe(touch)))
				{
					couldBeSwipe = false;
					// Check if Horizontal swipe
					float deltaX = Mathf.Abs (touch.position.x - startPos.x);
					float deltaY = Mathf.Abs (touch.position.y - startPos.y);
					
					// Equal deltas go to the Y branch. For example, start (100,100) and end
					// (130,95) give deltaX 30 > deltaY 5, so the swipe is right.
					if ( deltaX > deltaY ) {
						// Swipe on the X axis
						if (Mathf.Sign(touch.position.x - startPos.x) > 0) {
							//Right
							EventManager.TriggerEvent("OnSwipe", 1);
						}
						else {
							//Left
							EventManager.TriggerEvent("OnSwipe", 3);
						}
					}
					else {
						// Swipe on the Y axis
						if (Mathf.Sign(touch.position.y - startPos.y) > 0){
							//UP
							EventManager.TriggerEvent("OnSwipe", 2);
						}
						else {
							//Down
							EventManager.TriggerEvent("OnSwipe", 0);
						}
					}
				}
				break;
			}
			
			lastPhase = touch.phase;
		}
	}
	
	void CheckKeys()
	{
		int x = (int)Input.GetAxisRaw ("Horizontal");
		int y = (int)Input.GetAxisRaw("Vertical");
		
		// Horizontal wins when both axes are non-zero, and the event repeats on every Update while
		// an axis is held. The int cast truncates partial axis values to 0.
		if (x != 0)
			y = 0;

        if (x == -1)
        {
            //LEFT
            EventManager.TriggerEvent("OnKey", 3);
        }
        else if (x == 1)
        {
            //RIGHT
            EventManager.TriggerEvent("OnKey", 1);
        }
        else if (y == -1)
        {
            //DOWN
            EventManager.TriggerEvent("OnKey", 0);
        }
        else if (y == 1)
        {
            //UP
            EventManager.TriggerEvent("OnKey", 2);
        }
    }
}
