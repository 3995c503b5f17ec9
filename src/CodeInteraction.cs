using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Spawns four code buttons in a row. The code is solved when every button reports
/// passwordComplete.
/// </summary>
public class CodeInteraction : InteractionBase {
	private const int NUM_BUTTONS = 4;
	
	public GameObject codeButtonObj;
	public float buttonSpacing = 2f;
	
	[HideInInspector]
	public CodeButton currentButton;
	
	private List<CodeButton> m_codeButtons;
	private Transform m_t;

	void Awake() {
		m_t = transform;
		m_codeButtons = new List<CodeButton>();
	}

	override public IEnumerator PlayInteraction () {
		playingInteraction = true;
		
		//Onscreen code buttons
		float totalWidth = buttonSpacing * (NUM_BUTTONS-1f);
		float startingX = totalWidth/-2f;
        for(int i=0; i < NUM_BUTTONS; i++)
		{
			GameObject button = Instantiate(codeButtonObj) as GameObject;
			button.transform.parent = m_t;
			button.transform.localPosition = new Vector3(startingX + i * buttonSpacing, 0f, 0f);
			button.transform.rotation = Quaternion.Euler(0f, 180f, 0f);

			// Indexing with i assumes the list was empty on entry, which Disengage ensures.
			// codeButtonObj must carry CodeButton.
			m_codeButtons.Add(button.GetComponent<CodeButton>());
			// Speeds 1, 1.1, 1.2 and 1.3, so the buttons don't animate in lockstep.
			m_codeButtons[i].animSpeed = 1f + ((float)i/NUM_BUTTONS) * 0.4f;
			
			m_codeButtons[i].parentInteraction = this;
			
			m_codeButtons[i].Show();
		}
		yield break;
	}
	
	public override bool Disengage() {
		foreach(CodeButton codeButton in m_codeButtons) {
			// Buttons shrink and destroy themselves; the list is cleared at once.
			codeButton.Hide(true);
		}
		
		m_codeButtons.Clear();
			
		playingInteraction = false;
		StopAllCoroutines();
		
		return true;
	}
	
	public bool CheckCode() {
		// With no buttons there is no code entered, so an empty row is never complete.
		if(m_codeButtons.Count == 0)
			return false;
		
		for(int i=0; i<m_codeButtons.Count; i++) {
			if(!m_codeButtons[i].passwordComplete) {
				return false;
			}
		}
		
		return true;
	}
}
