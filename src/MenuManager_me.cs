using UnityEngine;

public class MenuManager_me: MonoBehaviour {
    public Menu_me CurrentMenu;
    public Menu_me Menu1;
	public Menu_me Menu2;
	public Menu_me Menu3;
	
	public void Start() {
        ShowMenu(CurrentMenu);
    }

    public void ShowMenu(Menu_me menu) {
        if(CurrentMenu != null)
            CurrentMenu.IsOpen = false;

        CurrentMenu = menu;
        CurrentMenu.IsOpen = true;

        menu.gameObject.SetActive(true);
    }
}
