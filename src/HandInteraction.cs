using UnityEngine;

/// <summary>
/// A click on the hand engages it; HandDisengage lets it go.
/// </summary>
public class HandInteraction : InteractionBase {
	void OnMouseDown() {
		if(playingInteraction)
			return;
		
		StartCoroutine(PlayInteraction());
	}
}
