/*
 * Swaps a building between its outside and inside objects, showing one and hiding the other;
 * enabling the component resets it to outside.
 */
using UnityEngine;

public class Building : MonoBehaviour
{
    public GameObject inside;
    public GameObject outside;
    bool isOutside = true;

    void OnEnable()
    {
        SetState(true);
    }

    public void ChangeState()
    {
        isOutside = !isOutside;
        inside.SetActive(!isOutside);
        outside.SetActive(isOutside);
    }

    void SetState(bool isOutside)
    {
        this.isOutside = isOutside;
        inside.SetActive(!isOutside);
        outside.SetActive(isOutside);
    }
}
