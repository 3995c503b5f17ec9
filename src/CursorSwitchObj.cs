/*
 * While the pointer is over this object, sets the cursor type and whether clicks move the player.
 * On exit, both return to Arrow and click-to-move.
 */
using UnityEngine;

public class CursorSwitchObj : MonoBehaviour {
	public CursorController.CursorType cursorType = CursorController.CursorType.Arrow;
	public bool moveCharOnClick = true;
	// Use this for initialization
	void Start () {
	}
	
	void OnMouseEnter() {
		// Only an enabled component changes state on enter. Exit always restores, so disabling
		// mid-hover still resets.
		if(enabled) {
			Singleton<CursorController>.Instance.SetCursorType(cursorType);
			Singleton<DonePlayerMovement>.Instance.moveOnClick = moveCharOnClick;
		}
	}
	
	void OnMouseExit() {
		Singleton<CursorController>.Instance.SetCursorType(CursorController.CursorType.Arrow);
		Singleton<DonePlayerMovement>.Instance.moveOnClick = true;
	}
}
