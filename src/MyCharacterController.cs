using UnityEngine;

public class MyCharacterController : MonoBehaviour
{
    public Animator m_animator;
    public Transform m_animationTR;
    Rigidbody2D m_rigidBody;
    public bool ignoreInput;
    public bool ignoreOnlyLeftRightInput;

    //características del player
    public float speed = 2.0f;

    public static MyCharacterController instance;
    public Rigidbody2D circleBody;

    // Start is called before the first frame update
    void Start()
    {
        instance = this;
        m_rigidBody = GetComponent<Rigidbody2D>();
        // circleBody is fetched with the same call as m_rigidBody, so both names refer to the same
        // Rigidbody2D; the constraint and velocity writes in Move and Stop therefore land on one
        // body.
        circleBody = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        if(NotebookUI.Instance != null && DialogueUI.Instance != null)
        {
            // While a dialogue or the notebook is open the character is halted every frame, so
            // walking cannot resume until both close.
            if (DialogueUI.Instance.IsOpen || NotebookUI.Instance.IsOpen)
            {
                Stop();
                return;
            }
        }
        else
        {
            Debug.LogError("UI is null");
        }

        // Either flag blocks A/D movement here, and the character is not stopped, so whatever
        // velocity was last set keeps running.
        if (ignoreInput|| ignoreOnlyLeftRightInput)
        {
            return;
        }

        else if (Input.GetKey(KeyCode.A))
        {
            Move(-1);
        }
        else if (Input.GetKey(KeyCode.D))
        {
            Move(1);
        }
        else
        {
            Stop();
        }
    }

    public void Move(float dir)
    {
        // Any positive dir faces right and anything else, zero included, faces left.
        m_animationTR.localScale = new Vector3(dir > 0 ? 1 : -1, 1, 1);

        m_animator.SetBool("walk", true);
        m_rigidBody.velocity = new Vector2(dir * speed, 0);

        circleBody.constraints = RigidbodyConstraints2D.None;
        m_rigidBody.constraints = RigidbodyConstraints2D.FreezeRotation;
        m_rigidBody.drag = 0;
    }

    public void Stop()
    {
        m_animator.SetBool("walk", false);
        m_rigidBody.velocity = Vector3.zero;
        circleBody.velocity = Vector3.zero;
        circleBody.angularVelocity = 0;


        circleBody.constraints = RigidbodyConstraints2D.FreezeRotation;
        m_rigidBody.constraints = RigidbodyConstraints2D.FreezeRotation;

        // High drag while stopped keeps the body from sliding on slopes; Move resets it to 0.
        m_rigidBody.drag = 20;
    }
}
