/*
 * Pages through a list of ComicsContainer texts, writing each page into the first TextMeshProUGUI
 * among its children. Start shows the first page and disables Back. It also wires the last-text
 * button to jump forward by 1000, which the clamp turns into the last page. Buttons moves the
 * index by the given step, shows that page and refreshes which buttons can be pressed. The list
 * must hold at least one entry, because First throws on an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DialogManager : MonoBehaviour
{
    [SerializeField] 
    private Button buttNext;
    [SerializeField]
    private Button buttBack;
    [SerializeField]
    private Button buttExit;
    [SerializeField]
    private Button butLastTextComics;
    [SerializeField]
    private List<ComicsContainer> listComicsContainer;
    

    private TextMeshProUGUI _textDialog;
    private int _indexTextComics;

    private bool _isButtonExit;
    
    private void Start()
    {
        _textDialog = GetComponentInChildren<TextMeshProUGUI>();
        listComicsContainer.First().CalculateComics(_textDialog);
        buttBack.interactable = false;
        butLastTextComics.onClick.AddListener(() =>
        {
            // The oversized step always lands on the last page; with 4 pages, index 0 plus 1000
            // clamps to 3.
            Buttons(1000);
        });
    }

    public void Buttons(int count)
    {
        _indexTextComics += count;
        // Keeps the index within the list, so Buttons(-1) on the first page stays on page 0.
        _indexTextComics = Mathf.Clamp(_indexTextComics, 0, listComicsContainer.Count - 1);
        listComicsContainer[_indexTextComics].CalculateComics(_textDialog);
        CalculateButton();
    }

    private void CalculateButton()
    {
        // All navigation buttons are re-enabled first, then disabled only at the edges, so
        // stepping away from an edge unlocks them again.
        buttBack.interactable = true;
        buttNext.interactable = true;
        butLastTextComics.interactable = true;
        if (_indexTextComics == 0)
        {
            buttBack.interactable = false;
        }

        if (_indexTextComics == listComicsContainer.Count-1)
        {
            buttNext.interactable = false;
            butLastTextComics.interactable = false;
            // Exit is enabled the first time the last page is reached, and nothing here disables
            // it again, so it stays usable after paging back.
            if (!_isButtonExit)
            {
                buttExit.interactable = true;
                _isButtonExit = true;
            }
        }
    }
}
