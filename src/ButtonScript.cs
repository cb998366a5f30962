/*
 * Shows the assigned menu through menuManager, then closes the parent's Menu.
 */
using UnityEngine;

public class ButtonScript : MonoBehaviour 
{	
	public MenuManager menuManager;
	public GameObject menu;

	public void ButtonPressed(){
		menuManager.ShowMenu(menu);
		menuManager.CloseMenu (transform.parent.gameObject.GetComponent<Menu>());
	}
}
