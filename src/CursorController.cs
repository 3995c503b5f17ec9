/*
 * Hides the system cursor and moves this object to the mouse every frame, keeping only one of
 * three cursor objects active. Keys 1 to 3 pick a type. Pressing and releasing the left button
 * trigger the current cursor's down and up animations once per edge.
 */
using UnityEngine;
using System.Collections.Generic;

public class CursorController : Singleton<CursorController> {
	public enum CursorType { None, Arrow, Eye, Knock }

	public CursorBase cursorArrow, cursorEye, cursorKnock;
	public Camera cursorCamera;
		
	private Transform m_t;
	
	private CursorType m_cursorType;
	private CursorBase m_currentCursor;
	private bool m_cursorDown;
	
	private Dictionary<CursorType, CursorBase> m_cursorDict;
	
	void Start() {
		m_t = transform;
		
		Screen.showCursor = false;
	
		SetCursorType(CursorType.Arrow);
	}
	
	void Update() {
		Vector3 mousePos = Input.mousePosition;
		// Keeps the current depth so ScreenToWorldPoint places the cursor at its existing distance
		// from cursorCamera.
		mousePos.z = m_t.position.z;
		
		m_t.position = cursorCamera.ScreenToWorldPoint(mousePos);

		if(Input.GetKeyDown(KeyCode.Alpha1)) {
			SetCursorType(CursorType.Arrow);
		}
		
		if(Input.GetKeyDown(KeyCode.Alpha2)) {
			SetCursorType(CursorType.Eye);
		}
		
		if(Input.GetKeyDown(KeyCode.Alpha3)) {
			SetCursorType(CursorType.Knock);
		}

		if( Input.GetMouseButton(0) ) {
			// m_cursorDown makes the press animation start once per hold, not on every frame the
			// button is down.
			if(!m_cursorDown) {
				StartCoroutine(m_currentCursor.PlayCursorDown());
				m_cursorDown = true;
			}
		} else {
			if( m_cursorDown ) {
				StartCoroutine(m_currentCursor.PlayCursorUp());
			}
			m_cursorDown = false;
		}
	}
	
	private Dictionary<CursorType, CursorBase> cursorDict {
		get {
			// Built on first use, so it is ready whenever SetCursorType is first called.
			if(m_cursorDict == null) {
				m_cursorDict = new Dictionary<CursorType, CursorBase>();
				m_cursorDict.Add(CursorType.Arrow, cursorArrow);
				m_cursorDict.Add(CursorType.Eye, cursorEye);
				m_cursorDict.Add(CursorType.Knock, cursorKnock);
			}
			
			return m_cursorDict;
		}
	}
	
	public void SetCursorType(CursorType type) {		
		// m_cursorType starts as None, the enum's default, so the Arrow call in Start passes this
		// check.
		if(type == m_cursorType)
			return;
		
		CursorBase newCursor;
		// None has no entry and falls to the log branch.
		if (cursorDict.TryGetValue(type, out newCursor)) {
			// Turning the new cursor off and back on fires its OnEnable, which replays its frames
			// 0 to 1.
			foreach(KeyValuePair<CursorType, CursorBase> cursorItem in cursorDict) {
				cursorItem.Value.gameObject.SetActive(false);
			}
			m_cursorType = type;
			
			m_currentCursor = newCursor;
			m_currentCursor.gameObject.SetActive(true);
			
		} else {
			Debug.Log("Invalid Cursor Type: " + type);
		}
	}
}
