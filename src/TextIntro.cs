using UnityEngine;

public class TextIntro : MonoBehaviour
{
    public static TextIntro instance;

    void Start()
    {
        // Stays set after CharacterTrigger deactivates this object, so the check there still finds
        // it.
        instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
