/*
 * Flips rectangles between bottom-origin screen space and top-origin GUI space, and the flip
 * undoes itself: with screen height 800, y 100 and height 50 become y 650.
 */
using UnityEngine;

public class JGUI : MonoBehaviour {
	
	public static Rect GetGUIRect (Rect screenRect){
		return new Rect (screenRect.x, Screen.height - screenRect.y - screenRect.height, screenRect.width, screenRect.height);
	}
	
	public static Rect GetScreenRect (Rect guiRect){
		return new Rect (guiRect.x, Screen.height - guiRect.y - guiRect.height, guiRect.width, guiRect.height);
	}
	
	public static bool RectContainsMouse(Rect screenRect){
		if(screenRect.Contains(Input.mousePosition)){
			return true;
		}
		return false;
	}
}
