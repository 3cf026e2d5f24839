using UnityEngine;

public class LightningFX : MonoBehaviour
{
    Animator animator;

    public static LightningFX instance;
    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
        instance = this;
    }

    public void PlayFX()
    {
        // Needs an Animator on this object with a trigger named "go".
        animator.SetTrigger("go");
    }
}
