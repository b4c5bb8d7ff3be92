/*
 * Fades the view in from, or out to, FillColour by drawing a full-screen overlay whose alpha moves
 * toward a target. Start picks the fill colour, then either fades in at once or schedules FadeOut
 * after FadeOutWait seconds. StartFade stores a target and a per-second colour rate. OnGUI steps
 * the current colour by that rate and snaps to the target once the alpha gap is smaller than one
 * step. The colour is kept in a 1x1 texture that serves as the label background, and
 * SetScreenOverlayColor rewrites it.
 */
using UnityEngine;

public class CameraFade : MonoBehaviour
{
  public bool In = true;
  public float FadeInDuration = 2f;
  public float FadeOutDuration = 0.5f;
  public Color FillColour;
  public bool MatchCameraColour;
  public int FadeOutWait;

  private Texture2D m_FadeTexture;
  private GUIStyle m_BackgroundStyle = new GUIStyle();
  private Color m_CurrentScreenOverlayColor = new Color(0, 0, 0, 0);
  private Color m_TargetScreenOverlayColor = new Color(0, 0, 0, 0);
  private Color m_DeltaColor = new Color(0, 0, 0, 0);
  private int m_FadeGUIDepth = -1000;


  private void Awake()
  {
    // Time.deltaTime is scaled by timeScale, so a timescale of zero left over from an earlier
    // scene would stall the fade.
    Time.timeScale = 1f;

    m_CurrentScreenOverlayColor = new Color(0, 0, 0, 0);
    m_TargetScreenOverlayColor = new Color(0, 0, 0, 0);
    m_DeltaColor = new Color(0, 0, 0, 0);
    m_FadeGUIDepth = -1000;

    m_FadeTexture = new Texture2D(1, 1);
    m_BackgroundStyle.normal.background = m_FadeTexture;
    SetScreenOverlayColor(m_CurrentScreenOverlayColor);
  }

  // Use this for initialization
  void Start()
  {
    if (MatchCameraColour)
    {
      FillColour = Camera.main.backgroundColor;
    }

    if (In)
    {
      FadeIn();
    }
    else
    {
      Invoke("FadeOut", FadeOutWait);
    }
  }

  public void FadeIn()
  {
    SetScreenOverlayColor(FillColour);
    StartFade(new Color(FillColour.r, FillColour.g, FillColour.b, 0), FadeInDuration);
  }

  public void FadeOut()
  {
    SetScreenOverlayColor(new Color(FillColour.r, FillColour.g, FillColour.b, 0));
    StartFade(FillColour, FadeOutDuration);
  }

 
  private void OnGUI()
  {
    if (m_CurrentScreenOverlayColor != m_TargetScreenOverlayColor)
    {
      // Example: FadeInDuration 2 with alpha going from 1 to 0 gives a rate of -0.5 per second, so
      // a 0.016 s step lowers alpha by 0.008, and the value snaps once the remaining gap is
      // smaller than that.
      if (Mathf.Abs(m_CurrentScreenOverlayColor.a - m_TargetScreenOverlayColor.a) < Mathf.Abs(m_DeltaColor.a) * Time.deltaTime)
      {
        m_CurrentScreenOverlayColor = m_TargetScreenOverlayColor;
        SetScreenOverlayColor(m_CurrentScreenOverlayColor);
        m_DeltaColor = new Color(0, 0, 0, 0);
      }
      else
      {
        SetScreenOverlayColor(m_CurrentScreenOverlayColor + m_DeltaColor * Time.deltaTime);
      }
    }
    if (m_CurrentScreenOverlayColor.a > 0)
    {
      // A lower GUI depth is drawn on top, so -1000 keeps the overlay above other OnGUI content.
      GUI.depth = m_FadeGUIDepth;
      GUI.Label(new Rect(-10, -10, Screen.width + 10, Screen.height + 10), m_FadeTexture, m_BackgroundStyle);
    }
  }

  public void SetScreenOverlayColor(Color newScreenOverlayColor)
  {
    m_CurrentScreenOverlayColor = newScreenOverlayColor;
    m_FadeTexture.SetPixel(0, 0, m_CurrentScreenOverlayColor);
    m_FadeTexture.Apply();
  }

  public void StartFade(Color newScreenOverlayColor, float fadeDuration)
  {
    // A zero or negative duration sets the colour at once, which also avoids dividing by zero.
    if (fadeDuration <= 0.0f)
    {
      SetScreenOverlayColor(newScreenOverlayColor);
    }
    else
    {
      m_TargetScreenOverlayColor = newScreenOverlayColor;
      m_DeltaColor = (m_TargetScreenOverlayColor - m_CurrentScreenOverlayColor) / fadeDuration;
    }
  }
}
