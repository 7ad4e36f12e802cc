/*
 * Shows one encyclopedia page at a time, driven by a row of buttons; opening the panel clicks and
 * selects a random button and turns on the background image, which closing turns off.
 */
using System.Collections.Generic;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

public class EncyclopediaPanel : Window
{
    [SerializeField]
    private List<GameObject> listGameObject;
    [SerializeField]
    private List<Button> listButton;
    [SerializeField] 
    private Image imageBackGround;
    
    public override void Show()
    {
        base.Show();
        // Needs at least one button; the upper bound of the integer Random.Range is exclusive, so
        // any index is valid.
        Button button = listButton[Random.Range(0, listButton.Count)];
        button.onClick.Invoke();
        button.Select();
        SelectButton(button);
        imageBackGround.enabled = true;
    }

    public override void Close()
    {
        base.Close();
        imageBackGround.enabled = false;
    }

    public void SelectContainer(GameObject gameObject)
    {
        for (int i = 0; i < listGameObject.Count; i++)
        {
            listGameObject[i].SetActive(false);
        }

        // The object shown need not be one of listGameObject; all listed ones are hidden first.
        gameObject.SetActive(true);
    }

    public void SelectButton(Button button)
    {
        // Every button must carry a ButtonClickSound; the chosen one stays disabled until another
        // button is selected.
        button.GetComponent<ButtonClickSound>().PlayButton();
        for (int i = 0; i < listButton.Count; i++)
        {
            listButton[i].interactable = true;
        }
        button.interactable = false;
    }
}
