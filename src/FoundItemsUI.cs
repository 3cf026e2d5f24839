/*
 * Shows an icon for each configured found item whose flag is set. Start clones a template per item
 * into a flag-to-icon map, and Update re-syncs every icon with ProgressionFlags each frame, so
 * icons also vanish if their flag is later removed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class FoundItem
{
    public StoryFlag Condition;
    public Sprite Image;
}

public class FoundItemsUI : MonoBehaviour
{
    public static FoundItemsUI Instance { get; private set; }

    [SerializeField] private FoundItem[] foundItems;

    [SerializeField]
    private RectTransform foundItemTemplate;

    [SerializeField]
    private RectTransform foundItemContainer;

    Dictionary<StoryFlag, GameObject> unlocks = new Dictionary<StoryFlag, GameObject>();

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this);
            return;
        }
        Instance = this;
    }

    void Start()
    {
        foreach (FoundItem foundItem in foundItems)
        {
            GameObject foundItemObject = Instantiate(foundItemTemplate.gameObject, foundItemContainer);
            foundItemObject.gameObject.SetActive(false);
            foundItemObject.GetComponentInChildren<Image>().sprite = foundItem.Image;
            // Dictionary.Add throws on a repeated key, so two items may not share a Condition.
            unlocks.Add(foundItem.Condition, foundItemObject.gameObject);
        }
        // Hidden after cloning, so the template itself never shows as an item.
        foundItemTemplate.gameObject.SetActive(false);
    }

    void Update()
    {
        foreach(var unlock in unlocks)
        {
            if (ProgressionFlags.Instance.CheckFlag(unlock.Key))
            {
                unlock.Value.SetActive(true);
            }
            else
            {
                unlock.Value.SetActive(false);
            }
            
        }
    }
}
