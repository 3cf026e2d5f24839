using UnityEngine;
using UnityEngine.UI;

public class ConditionallyHideQForNotebook : MonoBehaviour
{
    public Image graphic;

    // Start is called before the first frame update
    void Start()
    {
        graphic.enabled = !NotebookUI.Instance.qDisabled;
    }

    // Update is called once per frame
    void Update()
    {
        graphic.enabled = !NotebookUI.Instance.qDisabled;
    }
}
