/*
 * Notebook overlay driven by keys: Q opens and closes it and A and D turn pages, all ignored while
 * qDisabled is true. The page list is rebuilt from ProgressionFlags on each open, with index 0 and
 * the last index drawn as front and back covers instead of page content. currentPage persists
 * across close and open, and IsOpen is read by dialogue and typing code to hold back line
 * advancing and skip speed while the notebook is up.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NotebookUI : MonoBehaviour
{
    [SerializeField]
    private GameObject notebookOverlay;

    [SerializeField]
    private TMP_Text rightSideText;

    [SerializeField]
    private TMP_Text leftSideText;

    [SerializeField]
    private Image leftSideImage;

    [SerializeField]
    private NotebookPage[] pages;

    [SerializeField]
    private GameObject pagesParent;

    [SerializeField]
    private GameObject frontCover;

    [SerializeField]
    private GameObject backCover;

    int currentPage;
    public bool qDisabled = true;
    NotebookPage[] currentlyAvailablePages;
    public bool IsOpen { get; private set; }

    // the first, and last is always the start page
    public NotebookPage[] GetAvailablePages()
    {
        // pages must hold at least one entry, since pages[0] is read for both ends; the built list
        // is therefore always at least two long.
        List<NotebookPage> pages = new List<NotebookPage>();

        pages.Add(this.pages[0]);

        foreach (var page in this.pages)
        {
            if (page.Condition == StoryFlag.NONE || ProgressionFlags.Instance.CheckFlag(page.Condition))
            {
                pages.Add(page);
            }
        }

        pages.Add(this.pages[0]);

        return pages.ToArray();
    }

    public static NotebookUI Instance { get; private set; }

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this);
            return;
        }
        Instance = this;
    }

    void Update()
    {
        if (qDisabled) return;

        if (IsOpen)
        {
            if (Input.GetKeyDown(KeyCode.Q))
            {
                CloseNotebook();
            } else if (Input.GetKeyDown(KeyCode.A))
            {
                TryScrollPage(-1);
            }
            else if (Input.GetKeyDown(KeyCode.D))
            {
                TryScrollPage(1);
            }
        }
        else if (Input.GetKeyDown(KeyCode.Q))
        {
            OpenNotebook();
        }
    }

    void TryScrollPage(int amount)
    {
        // Moves only within 0 to Length-1: with four entries, D at index 3 gives 4, which is
        // ignored with no page sound.
        if (currentPage + amount >= 0 && currentPage + amount < currentlyAvailablePages.Length)
        {
            currentPage += amount;
            ShowPage(currentPage);
            SFXManager.instance.PlayTurnPage();
        }
    }

    void Start()
    {
        // Start shows the front cover and then hides the overlay, so the first Q opens on the
        // cover.
        currentlyAvailablePages = GetAvailablePages();
        currentPage = 0;
        ShowPage(currentPage);

        CloseNotebook();
    }

    void ShowFrontCover()
    {
        pagesParent.gameObject.SetActive(false);
        backCover.gameObject.SetActive(false);
        frontCover.gameObject.SetActive(true);
    }

    void ShowBackCover()
    {
        pagesParent.gameObject.SetActive(false);
        backCover.gameObject.SetActive(true);
        frontCover.gameObject.SetActive(false);
    }

    void ShowPage(int id)
    {
        // Index 0 and the last index hold the covers, not content.
        if(id == 0)
        {
            ShowFrontCover();
            return;
        }

        if(id == currentlyAvailablePages.Length - 1)
        {
            ShowBackCover();
            return;
        }

        NotebookPage page = currentlyAvailablePages[id];

        pagesParent.gameObject.SetActive(true);
        backCover.gameObject.SetActive(true);
        frontCover.gameObject.SetActive(true);

        NotebookLine[] availableLines = page.GetAvailableRightLines();

        // Each available line becomes a dash-prefixed row: lines Knife and Key give -Knife and
        // -Key, each followed by a newline.
        string rightText = "";
        foreach (NotebookLine line in availableLines)
        {
            rightText += '-' + line.Text + '\n';
        }
        rightSideText.SetText(rightText);

        NotebookLine[] availableLeftLines = page.GetAvailableLeftLines();

        string leftText = "";
        foreach (NotebookLine line in availableLeftLines)
        {
            leftText += '-' + line.Text + '\n';
        }
        leftSideText.SetText(leftText);

        // A page without an image hides the left image rather than leaving the previous page's
        // sprite on screen.
        if (page.Image == null)
        {
            leftSideImage.gameObject.SetActive(false);
        }
        else
        {
            leftSideImage.gameObject.SetActive(true);
            leftSideImage.sprite = page.Image;
        }
    }

    void OpenNotebook()
    {
        // Rebuilt on each open so new pages appear; currentPage is kept within the new list, so a
        // changed list may change what that index shows.
        this.currentlyAvailablePages = GetAvailablePages();
        currentPage = Mathf.Clamp(currentPage, 0, currentlyAvailablePages.Length - 1);
        ShowPage(currentPage);

        notebookOverlay.SetActive(true);
        IsOpen = true;
    }

    void CloseNotebook()
    {
        // currentPage is left as it is, so the next open returns to the same index unless the
        // rebuilt list is shorter.
        notebookOverlay.SetActive(false);
        IsOpen = false;
    }
}
