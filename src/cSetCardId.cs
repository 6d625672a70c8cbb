/*
 * Attaches two public integer indices to a GameObject, which Unity serializes and shows in the
 * inspector.
 */
using UnityEngine;

public class cSetCardId : MonoBehaviour {

	public int DeckIdx;
	public int CardIdx;
}
