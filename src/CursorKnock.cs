/*
 * Knock cursors play their down frames on press and nothing on release.
 */
using UnityEngine;
using System.Collections;

public class CursorKnock : CursorBase {
	public override IEnumerator PlayCursorUp ()	{
		yield break;
	}
}
