/*
 * Keeps fade state for a camera. FadeIn and FadeOut each set a duration, a starting alpha and
 * which fade is running. Standby holds alpha at 1 with no fade running. While any of these three
 * states is set, OnPostRender lazily creates one small texture.
 */
using UnityEngine;

public class Fade : MonoBehaviour
{

    void Start(){
        
    }

    void Update(){
        
    }

    public void FadeIn(float duration = 1.0f)
    {
        m_duration = duration;
        m_alpha = 0.0f;

        m_fadeIn = true;
        m_fadeOut = false;

        m_bfinish = false;
        m_bstandby = false;
    }
	
	public void FadeOut(float duration = 1.0f)
	{
        m_duration = duration;
        m_alpha = 1.0f;

        m_fadeIn = false;
        m_fadeOut = true;

        m_bfinish = false;
        m_bstandby = false;
	}

    /// <summary>
    /// Clears both fade flags, so IsBusy becomes false, and leaves m_bfinish as it was.
    /// </summary>
    public void Standby()
    {
        m_alpha = 1.0f;

        m_fadeIn = false;
        m_fadeOut = false;

        m_bstandby = true;
    }

    public bool IsBusy()
    {
        return m_fadeIn || m_fadeOut;
    }
    public bool IsFinish()
    {
        return m_bfinish;
    }

    void OnPostRender()
    {
        if (m_bstandby || m_fadeIn || m_fadeOut) {
            CreateTexture();
        }
    }

    /// <summary>
    /// Builds the texture only once because of the null check. It copies the 2x2 block at (0,0) of
    /// the current render target, sets pixel (0,0) to white, and Apply uploads the change.
    /// </summary>
    void CreateTexture()
    {
        if (m_tex == null) {
            m_tex = new Texture2D(2, 2, TextureFormat.RGB24, false);
            m_tex.ReadPixels(new Rect(0, 0, 2, 2), 0, 0, false);
            m_tex.SetPixel(0, 0, Color.white);
            m_tex.Apply();
        }
    }

    private float m_alpha;
	private Texture2D m_tex;
	
#region private members 	
 	private bool m_fadeIn;
	private bool m_fadeOut;
    private bool m_bfinish;

    private bool m_bstandby;

    private float m_duration = 1.0f;
#endregion

}
