/*
 * Draws a horizontal bar from two child sprites that are built at runtime: a white background, and
 * a blue foreground whose x scale follows the value against a maximum of 100. Awake must run
 * before SetValue, because Awake creates the renderers that SetValue rescales. Each frame, Update
 * pulses the foreground between red and yellow once the value is above 98. It pulses the text the
 * same way while the text's renderer is enabled.
 */
using UnityEngine;

public class EnergyBar : MonoBehaviour
{
	public TextMesh EnergyMaxText;
    private int m_nValue = 50;
    private int m_nMax = 100;
    private int m_nMin;
    private float m_fInitialWidth;

    private SpriteRenderer m_background;
    private SpriteRenderer m_foreground;
    private Color         m_objForegroundColor;
	
	public void Awake()
	{
        m_background = new GameObject().AddComponent<SpriteRenderer>();
        m_foreground = new GameObject().AddComponent<SpriteRenderer>();

        // Both renderers share one sprite made from the "rect" resource, so only their color,
        // scale and sorting order tell them apart.
        Texture2D texRect = Resources.Load<Texture2D>("rect");
        Sprite sprite     = texRect.ToSprite();

        m_background.sprite = sprite;
        m_foreground.sprite = sprite;

        m_background.color = Color.white;
        m_foreground.color = m_objForegroundColor = new Color( 0.1f, 0.6f, 1f );
        
        m_background.transform.position   = m_foreground.transform.position   = transform.position;
        m_background.transform.rotation   = m_foreground.transform.rotation   = transform.rotation;
        m_background.transform.parent     = m_foreground.transform.parent     = transform;
        
        // Orders 30, 40 and 50 draw the foreground over the background and the text over both.
        m_background.sortingOrder = 30;
        m_foreground.sortingOrder = 40;
        
        EnergyMaxText.renderer.sortingOrder = 50;
        EnergyMaxText.color = new Color( 1f, 0.3f, 0f );
        EnergyMaxText.renderer.enabled = false;
        
        m_background.transform.localScale = new Vector3(165.0f, 30.0f, 1.0f);
        // The width is 150 times the fill fraction, so the starting 50 of 100 gives 75. The 165 by
        // 30 background leaves a margin around a full 150 by 20 bar.
        m_foreground.transform.localScale = new Vector3(150.0f * m_nValue / m_nMax, 20.0f, 1.0f);
	}
	
	public void Update()
	{
        if( EnergyMaxText.renderer.enabled )
        {
            // The sine of 80 times the time is mapped from -1..1 into 0..1, so the green channel
            // sweeps the color between red and yellow.
            float pulse = (Mathf.Sin(80*Time.time)+1.0f)*0.5f;
            EnergyMaxText.color = new Color( 1f, pulse, 0f );
        }
        
        if( m_nValue > 98 )
        {
            float pulse = (Mathf.Sin(80*Time.time)+1.0f)*0.5f;
            m_foreground.color = new Color( 1f, pulse, 0f );
        }
        else
        {
            // Restores the base blue saved in Awake once the value is 98 or below.
            m_foreground.color = m_objForegroundColor;
        }
	}
	
	public void SetValue(int value)
	{
        if (m_nValue == value)
        {
            return;
        }
        m_nValue = value;
        m_foreground.transform.localScale = new Vector3(150.0f * m_nValue / m_nMax, m_foreground.transform.localScale.y, 1.0f);
        // After each rescale, the foreground's x is set back to the background's x.
        m_foreground.transform.position = new Vector3(m_background.transform.position.x, m_foreground.transform.position.y, m_foreground.transform.position.z);
	}
}
