/*
 * Exposes GoNext, which activates the assigned next menu and all its children.
 */
using UnityEngine;

public class CreditsAtEndScript : MonoBehaviour {
	
	public GameObject _nextMenu;
	
	public void GoNext()
	{
		_nextMenu.SetActiveRecursively(true);
	}
	
	
	
}
