/*
 * Tracks one open Menu: ShowMenu activates the new menu's object, marks any previous CurrentMenu
 * closed and marks the new one open.
 */
using UnityEngine;

public class MenuManager_me: MonoBehaviour {
    public Menu CurrentMenu;
    public Menu Menu1;
	public Menu Menu2;
	public Menu Menu3;
	
	public void Start() {
        ShowMenu(CurrentMenu);
    }

    public void ShowMenu(Menu menu) {
        menu.gameObject.SetActive(true);
        if(CurrentMenu != null)
            CurrentMenu.IsOpen = false;

        CurrentMenu = menu;
        CurrentMenu.IsOpen = true;
    }
}
