/*
 * Fades this object's own material toward opaque after something makes it see-through, and
 * separately hides and re-shows the renderers of its children. Start records the original shader
 * and begins polling CheckTransparency every 0.05 s. While the transparency value is below 1, that
 * poll swaps in an alpha shader and writes the value into the colour's alpha. It also raises the
 * value a little on each call, so each BeTransparent call restarts the fade from 0.85. The poll
 * also re-enables the child renderers once 250 ms have passed since the last BeInvisible call, so
 * hiding lasts only while callers keep calling it.
 */
using System.Collections.Generic;
using UnityEngine;

public class AutoTransparent : MonoBehaviour
{
    private Color m_OldColor = Color.black;
    private Shader m_OldShader;

    /// <summary>
    /// Current alpha; it grows by about 1.5 per second of Time.deltaTime, and at 1 or more the
    /// original shader is put back.
    /// </summary>
    private float m_Transparency = 0.3f;
    /// <summary>
    /// The alpha that BeTransparent resets to; (1 - 0.85) / 0.1 gives the fade rate of 1.5.
    /// </summary>
    private const float m_TargetTransparancy = 0.85f;
    //最小透明度
    private const float m_FallOff = 0.1f; //透明度衰减系数

    /// <summary>
    /// Guards BeInvisible and BeVisible so the renderer loops run only when the state actually
    /// changes.
    /// </summary>
    private bool invisible = false;

    /// <summary>
    /// Stamped on each BeInvisible call; CheckTransparency compares against it to decide when to
    /// show the children again.
    /// </summary>
    System.DateTime lastInvisible = System.DateTime.Now;

    //Record All child Renderers Or Current Renderer
    List<Renderer> renderers = new List<Renderer>();
    Renderer myRenderer;

    Shader alphaShader;

    void Start()
    {
        myRenderer = GetComponent<Renderer>();
        GetRenderers();

        // The first poll comes after 0.1 s, and the repeat interval is 0.05 s.
        InvokeRepeating("CheckTransparency", m_FallOff, 0.05f);

        BeTransparent();
    }

    //get All Current GameObject SubNode and its Renderer
    void GetRenderers()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);

            if (t.gameObject.tag != "SeeThroughChild")
            {
                renderers.Add(t.GetComponent<Renderer>());
            }
        }
    }

    void CheckTransparency()
    {
        // The alpha shader is fetched lazily from the object named "Game Manager" on the first
        // poll, so that object must exist by then.
        if(alphaShader == null)
        {
            alphaShader = GameObject.Find("Game Manager").GetComponent<GameManager>().AlphaShader;
        }

        if (myRenderer != null)
        {
            //change shader and change transparency dynamically
            if (m_Transparency < 1.0f)
            {
                // Only reached while the transparency value is below 1. For example, if
                // Time.deltaTime were 0.02, the value would rise 0.03 per poll, taking five polls
                // to get from 0.85 back to opaque.
                myRenderer.material.shader = alphaShader;
                Color newColor = GetComponent<Renderer>().material.color;
                //set new transparency
                newColor.a = m_Transparency;
                myRenderer.material.color = newColor;
            }
            else
            {
                myRenderer.material.shader = m_OldShader;
            }
        }

        //fade down transparency
        m_Transparency += ((1 - m_TargetTransparancy) / m_FallOff) * Time.deltaTime;
        
        // For example, a last BeInvisible call 300 ms ago gives 300 >= 250, so the children are
        // shown again.
        System.TimeSpan diff = System.DateTime.Now - lastInvisible;

        if(diff.TotalMilliseconds >= 250)
        {
            BeVisible();
        }

    }

    public void BeTransparent()
    {
        //default to be transparent
        m_Transparency = m_TargetTransparancy;

        // The shader is captured only once, so later BeTransparent calls made while the alpha
        // shader is applied do not overwrite the original.
        if (m_OldShader == null)
        {
            m_OldShader = GetComponent<Renderer>().material.shader;
        }
    }

    public void BeInvisible()
    {
        // Each call refreshes the timestamp even when the object is already invisible, which
        // extends the 250 ms window.
        if(!invisible)
        {

            foreach (Renderer r in renderers)
            {
                r.enabled = false;
            }
        }

        invisible = true;

        lastInvisible = System.DateTime.Now;
    }

    void BeVisible()
    {
        if(invisible)
        {
            foreach (Renderer r in renderers)
            {
                r.enabled = true;
            }
        }
        
        invisible = false;
    }
}
