/*
 * Holds the crime scene UI object behind a static instance, which the most recently enabled copy
 * sets.
 */
using UnityEngine;

public class CrimeSceneUIHolder : MonoBehaviour
{
    public static CrimeSceneUIHolder instance;    
    public GameObject crimeScene;

    private void OnEnable()
    {
        instance = this;
    }

    public void ShowCrimeScene(bool flag)
    {
        crimeScene.SetActive(flag);
    }

}
