/*
 * Cycles a Light2D between two colors using the absolute sine of time. Each light gets a random
 * phase, so copies don't pulse in step.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;

[RequireComponent(typeof(Light2D))]
public class LightColorChanger : MonoBehaviour
{
    public Color color1;
    public Color color2;
    public float speed = 1;

    Light2D m_Light;
    float offset;

    void Start()
    {
        m_Light = GetComponent<Light2D>();
        offset = Random.value;
    }

    void Update()
    {
        float t = Mathf.Abs(Mathf.Sin(Time.time * speed + offset));
        m_Light.color = Color.Lerp(color1, color2, t);
    }
}
