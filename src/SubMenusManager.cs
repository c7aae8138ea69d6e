/*
 * A singleton that shows or hides one HUD object; SetHud must be called before EnableHud or
 * DisableHud.
 */
using UnityEngine;

public class SubMenusManager : SingeltonBase<SubMenusManager>
{
    GameObject hud;

    public void SetHud(GameObject newHud)
    {
        hud = newHud;
    }

    public void DisableHud()
    {
        hud.SetActive(false);
    }

    public void EnableHud()
    {
        hud.SetActive(true);
    }
}
