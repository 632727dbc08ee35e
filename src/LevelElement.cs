/*
 * Creates and animates one level element, either a text label with a shadow copy or a sprite
 * cloned from ShapeTemplate. Init must run once after the public fields are set: it builds the
 * visuals, places them Height below MainLogic.CurrentHeight and picks the tween curve from
 * Movement. Until then, and while a popup shows, Update does nothing. After that, each frame it
 * adds RollingBackground.Speed so the element scrolls, then animates it by Type.
 */
using UnityEngine;
using System.Xml.Serialization;


public class LevelElement : MonoBehaviour
{
	public enum ElementType
	{
		Text=0,
		StaticBlock,
		MovingBlock,
		StaticKicker,
		CustomBlock,
		RotatingBlock,
		PivotRotatingBlock,
		Ditch,
		Warning,
		SlowDown,
		Coin,

		TypeCount
	}

	public enum MovementType
	{
		Linear=0,
		Ease,
		Elastic,
		Bounce,
		Back
	}

	private const float SCALE_MULTIPLIER = 0.5f;

    public Font FontTemplate;
	public TextMesh TextTemplate;
	public GameObject ShapeTemplate;
	public ElementType Type;
	public MovementType Movement;
	public float Height;
	public string Text = string.Empty;
	public float Speed = 1;
	public float Position;
	public float Period;
	public bool ClockWise = true;
    public string TextAlign = "left";
    public string TextColor = "current";
	/// <summary>
	/// The level file's COLOR, else the challenge's default colour, else 20 outside challenges.
	/// </summary>
	public int ElementColor = MainLogic.ChallengeData != null? MainLogic.ChallengeData.DefaultColor : 20;
	public Vector2 Scale = Vector2.one;
	public Vector2 Params = new Vector2 (-1, 1);
	public float Duration;
	public float Radius;
	public bool Rotating;
	public bool NoShadow;
	public Sprite Texture;

	private bool m_bInitialized;
	
	private SpriteRenderer m_renderer;
	/// <summary>
	/// Tween state for MovingBlock and Warning, and m_fTimer also drives PivotRotatingBlock. The
	/// timer gains about one per 60 fps frame, and the next three fields hold the current leg's
	/// start, change and length.
	/// </summary>
	private float m_fTimer;
	private float m_fInitialPosition;
	private float m_fDeltaPosition;
	private float m_fDuration;
	private float m_fInc = 1;

	TextMesh m_objTextMesh;
	TextMesh m_objTextMeshShadow;

	private float m_fCoinScaleStep = SCALE_MULTIPLIER;
	/// <summary>
	/// Start position from Init; PivotRotatingBlock scrolls its y and circles around it.
	/// </summary>
	private Vector3 m_PivotPosition;

	private bool m_bChangeDirection = true;
	private AnimationManager.AnimationType m_AnimationType = AnimationManager.AnimationType.LinearIO;

	private bool m_bWhiteElements;

	/// <summary>
	/// Copies only the type, text, placement, scale, alignment and shadow fields, while movement,
	/// speed, Params and colour stay as they were. Init reads these fields, so copy before calling
	/// it.
	/// </summary>
	public void CopyFrom(LevelElement other)
	{
		TextTemplate = other.TextTemplate;
		Type = other.Type;
		Text = other.Text;
		Height = other.Height;
		Scale = other.Scale;
		Position = other.Position;
		TextAlign = other.TextAlign;
		NoShadow = other.NoShadow;
	}

	static Vector3 SHADOW_OFFSET = new Vector3(-0.07f, -0.07f, -0.5f);
	static float SHADOW_ALPHA = 0.3f;

	public void Init()
	{
		if (SkinManager.HasVar("WHITE_LEVEL_ELEMENTS") && bool.Parse(SkinManager.GetVar("WHITE_LEVEL_ELEMENTS")))
		{
			m_bWhiteElements = true;
		}

		// pos is the sprite's starting x and rot its z angle, 90 unless RotatingBlock takes Period
		// instead. Speed 1 gives legs of 50 timer units.
		float pos = Position, rot = 90;
		Duration = Speed * 50;

        switch (Movement)
        {
            case MovementType.Linear:
            default:
                m_AnimationType = AnimationManager.AnimationType.LinearIO;
                break;
            case MovementType.Ease:
				m_AnimationType = AnimationManager.AnimationType.EaseIO;
                break;
            case MovementType.Elastic:
				m_AnimationType = AnimationManager.AnimationType.ElasticEaseIO;
                break;
            case MovementType.Bounce:
				m_AnimationType = AnimationManager.AnimationType.BounceEaseO;
                break;
            case MovementType.Back:
				m_AnimationType = AnimationManager.AnimationType.BackEaseIO;
                break;
        }

		switch (Type) 
		{
		case ElementType.Text:
            TextMesh clone = Instantiate(TextTemplate) as TextMesh;
			clone.text = Text;
			// Font size is 2.4 times Scale.x, truncated: 10 gives 24. The shadow and UpdateScale
			// use the same formula.
			clone.fontSize = (int)(Scale[0]*2.4f);
			clone.transform.localScale *= SCALE_MULTIPLIER;
			clone.offsetZ = -20;
			clone.anchor = TextAnchor.MiddleCenter;
			clone.alignment = TextAlignment.Center;
			// y is Height below the run's current height, less 6: CurrentHeight 100 and Height 40
			// give y 54. This object moves there too, so the Update scroll carries the label.
			clone.transform.position = new Vector3(Position, MainLogic.CurrentHeight - Height - 6, 1);
			this.transform.position = new Vector3(Position, MainLogic.CurrentHeight - Height - 6, 1);
			clone.transform.parent = this.transform;
			clone.font = FontTemplate;
			clone.color = m_bWhiteElements? Color.white : ConstantManager.COLORS[ElementColor];
			Color c = clone.color;
			c.a = 1.0f;
			clone.color = c;
            clone.renderer.transform.rotation = Quaternion.Euler(0, 0, 270);
			clone.renderer.sortingOrder = 8;
			m_objTextMesh = clone;

			CreateTextShadow(clone);


			break;

		case ElementType.Warning:
			// Warning reuses Params as an alpha range, transparent to opaque, then shares the
			// sprite setup.
			Params[0] = 0f;
			Params[1] = 1f;
			goto case ElementType.StaticBlock;

		case ElementType.SlowDown:
			goto case ElementType.StaticBlock;
		case ElementType.Ditch:
			goto case ElementType.StaticBlock;
		case ElementType.MovingBlock:
			// Period is the start fraction along Params. With (-1, 1) and Period 0.5 the block
			// starts at x 0, and the first leg covers only the remaining +1, so its length is
			// |Duration * 1 / 2|, which is 25 at Speed 1.
			pos = Mathf.Lerp(Params[0], Params[1], Period);
			// The first leg ends at Params[1], so the first reversal in Update starts there and
			// heads back to Params[0].
			m_bChangeDirection = false;
			m_fTimer = 0;
			m_fInitialPosition = pos;
			m_fDeltaPosition = Params[1] - pos;
            m_fDuration = Mathf.Abs(Duration * (m_fDeltaPosition/(Params[1]-Params[0]) ));
			goto case ElementType.StaticBlock;

		case ElementType.RotatingBlock:
			rot = Period;
			goto case ElementType.StaticBlock;

		case ElementType.PivotRotatingBlock:
			goto case ElementType.StaticBlock;

		case ElementType.StaticBlock:
		case ElementType.StaticKicker:
		case ElementType.CustomBlock:
		case ElementType.Coin:
			GameObject go = Instantiate(ShapeTemplate) as GameObject;

			if (Type == ElementType.SlowDown) 
			{
				go.GetComponent<BoxCollider2D>().size = new Vector2(3,3);
            }
            m_renderer = go.GetComponent<SpriteRenderer>();
            m_renderer.sortingOrder = (Type != ElementType.SlowDown && Type != ElementType.Coin) ? 10 : 220;
			// Kickers and ditches take the background palette, SlowDown takes the element colour
			// at half alpha, and the rest take the element colour. Coins and the white skin then
			// become white.
			m_renderer.color = (Type != ElementType.StaticKicker && Type != ElementType.Ditch)? (Type != ElementType.SlowDown?ConstantManager.COLORS[ElementColor] : new Color(ConstantManager.COLORS[ElementColor].r, ConstantManager.COLORS[ElementColor].g, ConstantManager.COLORS[ElementColor].b, 0.5f)) : ConstantManager.BK_COLORS[ElementColor];

			if (m_bWhiteElements || Type == ElementType.Coin) 
			{
				m_renderer.color = Color.white;
			}

			// Both are zeroed before parenting so the sprite has zero local offset, and moving
			// this object at the end of the case carries it along.
			transform.position = Vector3.zero;
			m_renderer.transform.position = Vector3.zero;
			m_renderer.transform.parent = this.transform;
			m_renderer.transform.rotation = Quaternion.Euler(0,0,rot);

            m_renderer.transform.localScale = Scale * SCALE_MULTIPLIER;



			// A skin texture with the same name replaces the given Texture, which is then drawn at
			// full Scale instead of half. Without a Texture, the template's sprite is swapped the
			// same way.
			if (Texture != null) 
			{
				if (SkinManager.HasTexture(Texture.texture.name)) 
				{
					m_renderer.sprite = SkinManager.GetTexture(Texture.texture.name).ToSprite ();
				} else 
				{
					m_renderer.sprite = Texture;
				}

				m_renderer.transform.localScale = Scale;
			} else 
			if (SkinManager.HasTexture (m_renderer.sprite.texture.name)) 
			{
				m_renderer.sprite = SkinManager.GetTexture (m_renderer.sprite.texture.name).ToSprite ();
			}

			transform.position = m_PivotPosition = new Vector3(pos, MainLogic.CurrentHeight - (Height) - 6, 1);
			break;

		default:
			break;
		}
		
		m_bInitialized = true;
	}

    /// <summary>
    /// Only for Text elements after Init, the only place where both meshes are created.
    /// </summary>
    public void UpdateText(string update)
    {
		m_objTextMeshShadow.text = Text = m_objTextMesh.text = update;
	}

    public void UpdateScale(float update)
    {
        int s = (int)(update*2.4f);

        m_objTextMeshShadow.fontSize = s;
        m_objTextMesh.fontSize = s;
        // Only the X scale is changed.
        Scale[0] = update;
    }

	void CreateTextShadow (TextMesh original)
	{
		TextMesh clone = Instantiate(TextTemplate) as TextMesh;
		clone.text = Text;
		clone.fontSize = (int)(Scale[0]*2.4f);
		clone.transform.localScale *= SCALE_MULTIPLIER;
		clone.offsetZ = -21;
		clone.anchor = original.anchor;
		clone.alignment = original.alignment;
		clone.transform.position = new Vector3(Position, MainLogic.CurrentHeight - Height - 6, -1) + SHADOW_OFFSET;
		clone.transform.parent = this.transform;
		clone.font = FontTemplate;
		clone.color = ConstantManager.SHADOW_COLOR;
		m_objTextMeshShadow = clone;
        clone.renderer.transform.rotation = Quaternion.Euler(0, 0, 270);
		clone.renderer.sortingOrder = 7;

	}

	public void Update()
	{
		if (PopupManager.IsShowing()) return;

		if (!m_bInitialized) return;
		
		if (MainLogic.StartMoving) 
		{
			// Shared scroll step from MainLogic.Update, times the time scale; the MovingBlock case
			// below overwrites x but keeps this y.
			transform.position += RollingBackground.Speed * Time.timeScale;
		}

		switch (Type) 
		{
            case ElementType.Coin:
				// The x scale steps by 0.01 per frame and turns back below 0.35 or above 0.45. The
				// y scale moves the opposite way, x shifts by twice the step, and rotation stays
				// pinned at 270.
				m_renderer.transform.rotation = Quaternion.Euler(0,0, 270);
				if (m_renderer.transform.localScale.x < (SCALE_MULTIPLIER * 0.7f)) 
				{
					m_fCoinScaleStep = 0.01f;
				}
				if (m_renderer.transform.localScale.x > (SCALE_MULTIPLIER * 0.9f)) 
				{
					m_fCoinScaleStep = -0.01f;
				}
				m_renderer.transform.localScale = new Vector3(m_renderer.transform.localScale.x + m_fCoinScaleStep, m_renderer.transform.localScale.y - m_fCoinScaleStep, m_renderer.transform.localScale.z);
				m_renderer.transform.position = new Vector3(m_renderer.transform.position.x - 2*m_fCoinScaleStep, m_renderer.transform.position.y, m_renderer.transform.position.z);
				break;
			case ElementType.MovingBlock:
				// About one unit per 60 fps frame. Dividing by a time scale below 1 cancels the
				// slow motion in smoothDeltaTime, so the slide keeps its pace while time is
				// slowed.
				m_fTimer += Mathf.Clamp01(Time.smoothDeltaTime * 60) / (Time.timeScale < 1.0f? Time.timeScale : 1.0f);

				if (m_fTimer >= m_fDuration) 
				{
					m_fTimer = 0;
					m_fInitialPosition = m_bChangeDirection? Params[0] : Params[1];
					m_fDeltaPosition = m_bChangeDirection? Params[1] - Params[0] : Params[0] - Params[1];
					m_fDuration = Duration;

					m_bChangeDirection = !m_bChangeDirection;
				}
				transform.position = new Vector3 (AnimationManager.Tween(m_fTimer, m_fInitialPosition, m_fDeltaPosition, m_fDuration, m_AnimationType), transform.position.y, transform.position.z);

				if (Rotating) 
				{
					m_renderer.transform.rotation = Quaternion.Euler(0,0, m_renderer.transform.rotation.eulerAngles.z + Speed * (ClockWise?-1:1) );
				}
				break;
			case ElementType.RotatingBlock:
				m_renderer.transform.rotation = Quaternion.Euler(0,0, m_renderer.transform.rotation.eulerAngles.z + Speed);
				break;
			case ElementType.PivotRotatingBlock:
				// The pivot follows the scroll by hand, as everything else moves, because
				// transform.position is recomputed from it below rather than moved.
				m_PivotPosition = m_PivotPosition + (MainLogic.StartMoving ? RollingBackground.Speed * Time.timeScale : Vector3.zero);
				// The angle is Speed * m_fTimer radians plus Period degrees, with the timer
				// running backward unless ClockWise. Period 0 and timer 0 put the element Radius
				// above the pivot at x Position; x never follows the pivot.
				m_fTimer += (ClockWise?1:-1) * Mathf.Clamp01(Time.smoothDeltaTime * 60);
				transform.position = new Vector3(Position + Radius * Mathf.Sin(Speed*m_fTimer + Period*Mathf.Deg2Rad), m_PivotPosition.y + Radius * Mathf.Cos(Speed*m_fTimer + Period*Mathf.Deg2Rad), transform.position.z);
				break;
			case ElementType.Warning:
				// This step is not divided by the time scale, so blinking slows with slow motion.
				// m_fDuration starts at 0, so the first frame opens a leg: alpha goes 0 to 1 over
				// Duration, then back.
				m_fTimer += Mathf.Clamp01(Time.smoothDeltaTime * 60);
				if (m_fTimer >= m_fDuration) 
				{
					m_fTimer = 0;
					m_fInitialPosition = m_bChangeDirection? Params[0] : Params[1];
					m_fDeltaPosition = m_bChangeDirection? Params[1] - Params[0] : Params[0] - Params[1];
					m_fDuration = Duration;
					
					m_bChangeDirection = !m_bChangeDirection;
				}
				Color c = m_renderer.color;
				m_renderer.color = new Color(c.r, c.g, c.b, AnimationManager.Tween(m_fTimer, m_fInitialPosition, m_fDeltaPosition, m_fDuration, m_AnimationType));
				break;
			default:
				break;
		}
		
	}
	
	public bool IsInitialized()
	{
		return m_bInitialized;
	}

	public override string ToString() 
	{
		return "LEVELELEMENT(" + Height + ", " + Type + ", " + TextTemplate + ")";
	}

}
