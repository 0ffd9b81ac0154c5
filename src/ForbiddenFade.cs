/*
 * Pulses the zone's material alpha down to 0.5 and back up to 1, and stops while the object is
 * disabled.
 */
using System.Collections;
using UnityEngine;

public class ForbiddenFade : MonoBehaviour {
    Material material;
    Color color;

    bool isFadeEnabled;

    private float addAlpha = 0.5f;

    void Start ()
    {
        Renderer render = this.gameObject.renderer;
        if (!render)
        {
            render = this.GetComponentInChildren<Renderer>();
        }
        if (render)
        {
            // Renderer.material gives this renderer its own material instance, so the fade does
            // not affect other objects sharing the material.
            material = render.material;
            color = material.color;
        }
        else
        {
            Debug.Log("render not found");
        }
    }

    void OnEnable()
    {
        if (!isFadeEnabled)
        {
            isFadeEnabled = true;
            // The coroutine is started and stopped by name; the flag keeps repeated enable events
            // from starting a second copy.
            base.StartCoroutine("FadeUpdate");
        }
    }

    void OnDisable()
    {
        if (isFadeEnabled)
        {
            isFadeEnabled = false;
            base.StopCoroutine("FadeUpdate");
        }
    }

    IEnumerator FadeUpdate()
    {
        while (true)
        {
            // OnEnable runs before Start, so the first passes may find no material and just yield.
            if (material)
            {
                while (color.a > 0.5f)
                {
                    // Alpha falls by 0.75 per second and rises by 0.5 per second.
                    color.a -= addAlpha / 1000f * Time.deltaTime * 1000f * 1.5f;
                    material.color = color;
                    yield return 0;
                }
                yield return 0.2f;
                while (color.a < 1f)
                {
                    color.a += addAlpha / 1000f * Time.deltaTime * 1000f;
                    material.color = color;
                    yield return 0;
                }
            }
            yield return 0.3f;
        }
    }
}
