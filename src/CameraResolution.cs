/*
 * Letterboxes or pillarboxes this camera's viewport once at start, so the shown area keeps a 16:9
 * shape.
 */
using UnityEngine;

public class CameraResolution : MonoBehaviour 
{
	//ensures correct camera view size stays constant for vertical or horizontal start
	void Start () 
	{
		float targetAspectRatio = 1.77777777778f;
		float screenAspectRatio = (float)Screen.width / Screen.height;
		
		// For example, a 4:3 screen gives 1.333 / 1.778 = 0.75. The view then keeps full width,
		// takes 75% of the height, and is centred with 12.5% bars above and below.
		float changeAspectRatio = screenAspectRatio / targetAspectRatio;
		
		Camera thisCam = GetComponent<Camera> ();
		
		if (changeAspectRatio < 1.0) 
		{
			Rect camRec = thisCam.rect;

			camRec.width = 1f;
			camRec.height = changeAspectRatio;
			camRec.x = 0;
			camRec.y = (1 - changeAspectRatio) /2;

			thisCam.rect = camRec;
		}
		else
		{
			// A wider screen, such as ratio 2.333, gives 1.3125 here and a width of about 0.76,
			// centred at x about 0.12.
			float changeWidth = 1 / changeAspectRatio;
			
            Rect camRec = thisCam.rect;

			camRec.width = changeWidth;
			camRec.height = 1f;
			camRec.x = (1 - changeWidth) /2;
			camRec.y = 0;
			
			thisCam.rect = camRec;
		}
	}
}
