/*
 * Runs the player in a sideways runner: gravity pulls along negative x, so a jump is an impulse
 * along positive x. Awake and Start load skin settings and reset state. Update then handles
 * popups, the death sequence, the pop-up message tween, invincibility and the end of a jump every
 * frame. Trigger callbacks collect coins and mark contact with moving blocks. A head hit while the
 * body touches a block starts the squash, then the save-me popup, whose callbacks either revive
 * the player or go to the end screen. Animate is driven from outside with the current scroll
 * speed.
 */
using UnityEngine;
using System.Globalization;
/// <summary>
/// Main logic of the player
/// </summary>
public class Poopy : MonoBehaviour
{
    /// <summary>
    /// Applied to the x axis in Start, so the player falls toward negative x and jumps toward
    /// positive x.
    /// </summary>
    public const float GRAVITY = -50f;
    public const float JUMP_FORCE = 24f;
    public const float STANDARD_DURATION = 70f;
    /// <summary>
    /// Two jumps are allowed before the feet must touch ground again (double jump).
    /// </summary>
    public const int JUMPS_LIMIT = 2;

	public GameObject Ball;
	public SpriteRenderer PoopySprite;
	public SpriteRenderer DeadPoopySprite;
	public GameObject Message;
	public Rigidbody2D PhysicalPoopy;
	public Collider2D BodyCollider2D;
	public CollisionDetector FootCollider;
	public CollisionDetector HeadCollider;
	
	public enum Animation {Wobble, Animate, Auto, None};
	public Animation AnimationType = Animation.Wobble;
	public Sprite[] MoveAnimation;
	public Sprite[] DeadAnimation;
	public Sprite[] JumpAnimation;

	private bool m_bInvincible = false;
	private float m_fInvincibleCounter;
	private float m_fInvincibleMeter;
	private int m_nTimer = 0;
	private int m_nJumps = 0;
	private int m_nRedFlashDuration = 0;
	/// <summary>
	/// Unused by the code shown.
	/// </summary>
	private float m_fFallDuration = 50f;
	private float m_fMessageTimer = 0f; 
	private float m_fMessageDuration;

	private float m_fAnimationMultiplier = 1f;
	private float m_fJumpAnimationMultiplier = 1f;
	private float m_fJumpAnimationSpeed = 1f;

	private bool m_bMessageShow = false;
    private bool m_bTutorialMessageShow = false;
	private MeshRenderer MessageRenderer;
    public bool BodyInCollision = false;
	private bool m_bDying = false;
	private float m_fDieTimer;
	private float m_fDieSpriteIndex = 0f;
	private int m_nCoinValue = ConstantManager.COIN_VALUE;
	private float m_fDieAnimationMultiplier = 1f;
    private int m_nCurrentSpriteIndex = 0;

	/// <summary>
	/// Fractional frame position; its integer part selects the sprite, so a speed below one holds
	/// each frame over several calls.
	/// </summary>
	private float m_fSpriteIndex = 0; //Animation, how far the animation has moved forward this time
	private float m_fStepIndex = 0; //This controls the square steps

	private bool m_bJumping = false;

	private float m_fTopScreenCoordinate;
	/// <summary>
	/// Last x reached during a jump; Update ends the jump on the first frame x drops below it.
	/// </summary>
	private float m_fLastJumpPosition;

    /// <summary>
    /// Moving block that caused the last body contact; CollisionSaved destroys it so the revived
    /// player does not hit it again.
    /// </summary>
    private GameObject m_objElementToDestroy;

    #region Monobehaviors
    private static float MESSAGE_SHOW_SCALE = 0.2f;
    private static float MESSAGE_HIDE_SCALE = 0.01f;
    /// <summary>
    /// Skin variables override the inspector defaults, and numbers are parsed with the invariant
    /// culture so a "1.5" skin value reads the same on every device locale.
    /// </summary>
    public void Awake ()
    {
		if(SkinManager.HasVar("ANIMATION"))
			AnimationType = (Animation)Animation.Parse(typeof(Animation), SkinManager.GetVar("ANIMATION"));

		if(SkinManager.HasVar("ANIMATION_SPEED"))
			m_fAnimationMultiplier = m_fJumpAnimationMultiplier = float.Parse(SkinManager.GetVar("ANIMATION_SPEED"), NumberStyles.Float, CultureInfo.InvariantCulture);

		if(SkinManager.HasVar("DIE_ANIMATION_SPEED"))
        {
			string str = SkinManager.GetVar("DIE_ANIMATION_SPEED");
			m_fDieAnimationMultiplier = float.Parse(str, NumberStyles.Float, CultureInfo.InvariantCulture);
		}

		if(SkinManager.HasVar("COIN_VALUE"))
        {
			m_nCoinValue = int.Parse(SkinManager.GetVar("COIN_VALUE"));
		}

		// Each sheet is read at index 0 below, so every skin needs at least one sprite in each of
		// these sets.
		DeadAnimation = SkinManager.GetAllSprites("anim_die").ToArray();
		MoveAnimation = SkinManager.GetAllSprites("anim_walk").ToArray();
		JumpAnimation = SkinManager.GetAllSprites("anim_jump").ToArray();

		PoopySprite.sprite = MoveAnimation[m_nCurrentSpriteIndex];
		DeadPoopySprite.sprite = DeadAnimation[m_nCurrentSpriteIndex];

        // Scrolling waits until Update sees the feet touch ground.
        MainLogic.StartMoving = false;
    }

    public void Start ()
    {
        Physics2D.gravity = new Vector2(GRAVITY, 0);

        PhysicalPoopy = GetComponent<Rigidbody2D> ();
        BodyCollider2D = GetComponent<Collider2D>();

        MessageRenderer = Message.GetComponent<MeshRenderer>();
        Message.GetComponent<TextMesh>().text = "";
        MessageRenderer.sortingOrder = 25;
        HideMessage();

		// Set by the coins-fail callback in CollisionSaved when leaving for the coin screen; on
		// return the death is replayed. m_fDieTimer is still zero here, so LoseGame opens the
		// save-me popup at once.
		if(MainLogic.ShowSaveMe)
        {
			LoseGame();
			MainLogic.ShowSaveMe = false;
		}
		if(DebugManager.Get<bool>("GodMode") || ConstantManager.GOD_MODE)
        {
			SetInvincible(true);
		}

		SetDead(false);
		m_fDieSpriteIndex = 0;
    }

	/// <summary>
	/// Fed by RollingBackground with the scroll speed plus any skin offset. Example with speed 0.01
	/// and multiplier 1: the walk frame changes every 100 calls, and the step sound plays about
	/// every 111 calls, once m_fStepIndex passes 1.1.
	/// </summary>
	public void Animate(float speed)
    {
        if(m_bJumping)
        {
			// Jump frames advance at a fixed rate that ignores scroll speed, and the last frame is
			// held until the jump ends.
			m_fSpriteIndex += m_fJumpAnimationSpeed*m_fJumpAnimationMultiplier;

			if(m_fSpriteIndex < JumpAnimation.Length)
            {
				if((int)m_fSpriteIndex != m_nCurrentSpriteIndex)
                {
					m_nCurrentSpriteIndex = (int)m_fSpriteIndex;
					PoopySprite.sprite = JumpAnimation[m_nCurrentSpriteIndex];
				}
			}
			else
            {
				m_nCurrentSpriteIndex = JumpAnimation.Length - 1;
				PoopySprite.sprite = JumpAnimation[m_nCurrentSpriteIndex];
			}
		}
        else //Normal animation
        {
			m_fStepIndex += speed;
			if(m_fStepIndex > 1.1f)
            {
				SoundManager.GetInstance().PlaySound("scroll");
				m_fStepIndex = 0;
			}

			m_fSpriteIndex += speed*m_fAnimationMultiplier;

			if(m_fSpriteIndex >= MoveAnimation.Length)
            {
				m_fSpriteIndex = 0;
			}

			if((int)m_fSpriteIndex != m_nCurrentSpriteIndex)
            {
				m_nCurrentSpriteIndex = (int)m_fSpriteIndex;
				PoopySprite.sprite = MoveAnimation[m_nCurrentSpriteIndex];
			}
		}
    }
    
    /// <summary>
    /// While a popup is open the body is frozen and no other logic runs, so death timers, messages
    /// and invincibility pause.
    /// </summary>
    public void Update()
    {
        if(PopupManager.IsShowing())
        {
            PhysicalPoopy.isKinematic = true;
            return;
        }
		
        // Copying the live sprite's scale and position here makes the dead sprite start its squash
        // from where the player stands.
        if(!MainLogic.StartMoving && FootCollider.InCollision() && !m_bDying)
        {
            MainLogic.StartMoving = true;
			DeadPoopySprite.transform.localScale = PoopySprite.transform.localScale;
			DeadPoopySprite.transform.position = PoopySprite.transform.position;
        }

		if(m_bDying)
        {
			PhysicalPoopy.isKinematic = true;
			// With m_fDieTimer at 35 and multiplier 1 this lasts 35 frames. Each frame the dead
			// sprite's height halves and its width grows by 10 percent until the height is 0.005
			// or less, then the height is set to 0. The die frame advances by the multiplier,
			// capped at the last sprite.
			if(m_fDieTimer > 0) //Initial impulse
            {
				if(DeadPoopySprite.transform.localScale.y > 0.005f)
                {
					DeadPoopySprite.transform.localScale = new Vector3(DeadPoopySprite.transform.localScale.x*1.1f, DeadPoopySprite.transform.localScale.y*0.5f, DeadPoopySprite.transform.localScale.z);
					DeadPoopySprite.transform.position = new Vector3(DeadPoopySprite.transform.position.x - 0.15f, DeadPoopySprite.transform.position.y, DeadPoopySprite.transform.position.z);
				}
				else
                {
					DeadPoopySprite.transform.localScale = new Vector3(DeadPoopySprite.transform.localScale.x * 1.15f, 0f, DeadPoopySprite.transform.localScale.z);
				}
                m_fDieTimer -= m_fDieAnimationMultiplier;
                DeadPoopySprite.sprite = DeadAnimation[(int)m_fDieSpriteIndex];
                if((int)m_fDieSpriteIndex < DeadAnimation.Length - 1)
                    m_fDieSpriteIndex = Mathf.Min(m_fDieSpriteIndex + m_fDieAnimationMultiplier, DeadAnimation.Length - 1);
			}
			else if(MainLogic.ChallengeData != null && MainLogic.ChallengeData.Index == 0)
            { //This takes effect in the tutorial, heavy hardcode
				// Runs on every frame of this branch: floors, the current height and every level
				// element move back one unit.
				MainLogic.Roller.RollBack();
				MainLogic.CurrentHeight--;
				Object[] elements = FindObjectsOfType(typeof(LevelElement));
				foreach(LevelElement element  in elements)
                {
					element.transform.position = new Vector3(element.transform.position.x, element.transform.position.y - 1, element.transform.position.z);
				}
            }
            else
            {
				ShowSavemePopup();
			}
		}
		else 
		{
			PhysicalPoopy.isKinematic = false;
		}

		if(m_fMessageTimer < m_fMessageDuration)
        {
			// Adds about one per frame at 60 fps. Dividing by timeScale keeps the tween at
			// real-time speed when the game is slowed or sped up.
			m_fMessageTimer += Mathf.Clamp01(Time.smoothDeltaTime * 60) / Time.timeScale; //ET
            float start;
            float change;
            AnimationManager.AnimationType animationType;

            // Showing grows the text from 0.01 to 0.2 with an elastic ease-out; hiding shrinks it
            // from 0.2 to 0.01 with a back ease-in.
            if(m_bMessageShow)
            {
                start = MESSAGE_HIDE_SCALE;
                change = MESSAGE_SHOW_SCALE - MESSAGE_HIDE_SCALE;
                animationType = AnimationManager.AnimationType.ElasticEaseO;
            }
            else
            {
                start = MESSAGE_SHOW_SCALE;
                change = MESSAGE_HIDE_SCALE - MESSAGE_SHOW_SCALE;
                animationType = AnimationManager.AnimationType.BackEaseI;
            }

            float val = AnimationManager.Tween(m_fMessageTimer, start, change, m_fMessageDuration, animationType);
            Message.transform.localScale = new Vector3(val, val, 1);
        }
        else if(m_bMessageShow && !m_bTutorialMessageShow)
        {
            // HideMessage restarts the timer with the show flag off, so an expired message shrinks
            // over another full duration. Tutorial messages skip this and stay on screen.
            HideMessage();
        }
        else //Fixes mesh renderer from stretching at close angles
        {
            MessageRenderer.enabled = false;
        }

		if(m_bInvincible)
        {
			// Invincibility ends when either the frame counter (600) or the distance meter (12,
			// spent by scroll speed) goes below zero. Under god mode SetInvincible(true) refills
			// both.
			m_fInvincibleCounter -= Mathf.Clamp01(Time.smoothDeltaTime * 60); //ET
			m_fInvincibleMeter -= RollingBackground.Speed.y;
			// Alpha ping-pongs between 0 and 1 each second to show invincibility.
			PoopySprite.color = new Color(PoopySprite.color.r, PoopySprite.color.g, PoopySprite.color.b, Mathf.PingPong(Time.time, 1));
			if(m_fInvincibleCounter < 0 || m_fInvincibleMeter < 0)
            {
				SetInvincible(DebugManager.Get<bool>("GodMode") || ConstantManager.GOD_MODE);
			}
		}
        transform.rotation = Quaternion.identity;
		// Without block contact the player drifts toward y = 5, closing 5 percent of the gap each
		// frame.
		if(!BodyInCollision && !m_bDying)
			transform.position = new Vector3(transform.position.x, Mathf.Lerp(transform.position.y, 5, 0.05f), transform.position.z);
		if(m_bJumping)
        {//This is how jumping ends
			// While rising, the body collider is a trigger; it becomes solid again once the player
			// starts falling back in x.
			BodyCollider2D.isTrigger = true;
			if(transform.position.x < m_fLastJumpPosition)
            {
				m_bJumping = false;
				BodyCollider2D.isTrigger = false;
			}
            else
            {
				m_fLastJumpPosition = transform.position.x;
			}
		}
        else if(FootCollider.InCollision())
        {
			// Jumps are only refilled on ground contact outside a jump, so a second jump must be
			// used while airborne.
			m_nJumps = 0;
            BodyCollider2D.isTrigger = false;
		}
		// Death needs both the head touching something and the body inside a moving block.
		if(HeadCollider.InCollision() && BodyInCollision && !m_bDying)
        {//This ends the game
			SoundManager.GetInstance().PlaySound("squash");
			Handheld.Vibrate();
			PhysicalPoopy.isKinematic = true;
			MainLogic.StartMoving = false;
			// Set before LoseGame so the squash animation plays first and LoseGame skips its
			// immediate popup.
			m_fDieTimer = 35;
			LoseGame();
		}
    }

    public void OnTriggerExit2D(Collider2D other)
    {
        BodyInCollision = false;
        if (other.transform.parent == null)
            return;
        GameObject parent = other.transform.parent.gameObject;
        if(parent != null)
        {
            LevelElement element = parent.GetComponent<LevelElement>();
            if (element != null && element.Type == LevelElement.ElementType.Coin)
            {
                
            }
            else if (element != null && element.Type == LevelElement.ElementType.MovingBlock)
            { 
                BodyInCollision = false;
            }
        }
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        // Any trigger touched while invincible only plays a sound.
        if(m_bInvincible || other.gameObject == null)
        {
            SoundManager.GetInstance().PlaySound("slow");
            return;
        }
        if (m_bDying)
            return;

        if (other.transform.parent == null)
            return;

        GameObject parent = other.transform.parent.gameObject;

        if(parent != null)
        {
            LevelElement element = parent.GetComponent<LevelElement>();
            if (element != null && element.Type == LevelElement.ElementType.Coin)
            {
                // A coin gives m_nCoinValue coins (default or skin value) and one score point.
                Destroy(element.gameObject);
    			UserManager.AddCoins(m_nCoinValue);
                MainLogic.Score++;
                SoundManager.GetInstance().PlaySound("coin");
            }
            else if(element != null && element.Type == LevelElement.ElementType.MovingBlock)
            {
                BodyInCollision = true;
                m_objElementToDestroy = parent;
            }
        }
            
    }

    #endregion
    #region Game Logic

    /// <summary>
    /// Does nothing once two jumps are used. Otherwise it records the start x and restarts the jump
    /// animation from frame 0. It then cycles isKinematic before pushing the body along positive x
    /// by force.
    /// </summary>
    public void SetJumping(float force)
    {
		if(m_nJumps < JUMPS_LIMIT)
        {
			m_fLastJumpPosition = transform.position.x;
			m_bJumping = true;
			m_nJumps++;
			m_fSpriteIndex = 0;
			m_nCurrentSpriteIndex = 0;
            PhysicalPoopy.isKinematic = true;
            PhysicalPoopy.isKinematic = false;
            PhysicalPoopy.AddForce(new Vector2(force, 0), ForceMode2D.Impulse);
			SoundManager.GetInstance().PlaySound("jump");
		}
    }

    private void LoseGame()
    {
        ShowMessage("Ouch!");
        SetDead(true);

		// Any scroll acceleration above 0.14 is halved after a death.
		if(MainLogic.IncreasingYSpeed > 0.14f)
			MainLogic.IncreasingYSpeed *= 0.5f;

		Handheld.Vibrate();
		
		// In a challenge, distance counts from the challenge's starting point. For example, height
		// 57.8 with start 40 gives floor(17.8) = 17, which is added to LastDistance.
		int distanceTraveled = Mathf.FloorToInt(MainLogic.ChallengeData == null ? MainLogic.CurrentHeight : MainLogic.CurrentHeight - MainLogic.ChallengeData.StartingPoint);

		if(distanceTraveled > 0)
			UserManager.LastDistance += distanceTraveled;

		UserManager.DistanceToAdd = UserManager.LastDistance > 0;		
		AchievementManager.GetInstance().Track("GAMES_PLAYED", 1, AchievementManager.TargetType.Increment);
		UserManager.CoinsToAdd = false;

        // animation is done
        if (m_fDieTimer <= 0)
        {
            ResetColliders();
            SetColliders(true);
            ShowSavemePopup();
        }

        // Records the height reached, kept only if larger than the stored value.
        AchievementManager.GetInstance().Track("SCROLLED_DISTANCE", (int)MainLogic.CurrentHeight, AchievementManager.TargetType.IfLarger);
    }

	/// <summary>
	/// Callback for the paid-continue button. If the purchase goes through, coins are spent and the
	/// player is revived at x = 20, y = 5. The kinematic toggle around the move keeps physics from
	/// acting during the teleport.
	/// </summary>
	private void CollisionSaved()
    {
        
        if(m_objElementToDestroy != null)
        {
            Destroy(m_objElementToDestroy);
            m_objElementToDestroy = null;
        }
		

		// Leaves for the coin screen and sets ShowSaveMe, so Start replays the death and reopens
		// this popup on return.
		PopupManager.PopupCallback coinsFail = delegate()
        {
			MainLogic.Reset = false;
			MainLogic.ShowSaveMe = true;
			ScreenManager.GetInstance().Go("CoinCarousel");
		};
        
        
		if(UserManager.CheckCanBuyWithPopup(ConstantManager.COINS_SAVEME, CollisionFailed, coinsFail))
        {
			UserManager.Buy(ConstantManager.COINS_SAVEME);
			AchievementManager.GetInstance().Track("SAVE_ME", 1, AchievementManager.TargetType.Increment);
			OverlayManager.GetInstance().SetVisible(true, "PurchaseOverlay");
			SetDead(false);
			m_fDieSpriteIndex = 0;
			PhysicalPoopy.isKinematic = true;
			transform.position = new Vector3(20, 5, transform.position.z);
			PhysicalPoopy.isKinematic = false;
		}
		MainLogic.WaitingForPayment = false;
    }

	private void ShowSavemePopup()
    {

        // Requests an interstitial ad before the game-over popup.
        MarketingManager manager = MarketingManager.GetInstance();
        System.Collections.Generic.List<MarketingManager.MarketingAdType> types = new System.Collections.Generic.List<MarketingManager.MarketingAdType>();

        types.Add(MarketingManager.MarketingAdType.Mobilecore);
        manager.ShowInterstitial(null, types);

        if(MainLogic.ChallengeData == null)
        {
			// Callbacks line up with the button labels: "NO" ends the run through CollisionFailed,
			// and the price button calls CollisionSaved. A pending payment switches the popup to
			// its payment-error type.
			PopupManager.Show("TXT_TITLE_POPUP_GAME_OVER", new object[]{
				"",
				("$c|" + ConstantManager.COINS_SAVEME).NL(),
				"TXT_POPUP_CONTINUE"
			}
			,new string[]{"NO", ("$c|" + ConstantManager.COINS_SAVEME).NL()}
			,new PopupManager.PopupCallback[]{CollisionFailed, CollisionSaved}, 0, (MainLogic.WaitingForPayment ? PopupManager.PopupType.PaypalError : PopupManager.PopupType.Text));
		}
        else
        {
			// In a challenge the "NO" button goes straight to the end screen without
			// CollisionFailed's bookkeeping.
			PopupManager.Show("TXT_TITLE_POPUP_GAME_OVER", new object[]{
				"",
				("$c|" + ConstantManager.COINS_SAVEME).NL(),
				"TXT_POPUP_CONTINUE"
			},
             new string[] { "NO", ("$c|" + ConstantManager.COINS_SAVEME).NL() }
             , new PopupManager.PopupCallback[]{()=>{ScreenManager.GetInstance().Go("EndGameScreen");}, CollisionSaved}, 0, (MainLogic.WaitingForPayment ? PopupManager.PopupType.PaypalError : PopupManager.PopupType.Text));
		}
    }

	private void CollisionFailed()
    {
		UserManager.LastScore = (int)MainLogic.Score;
		// Coins are credited only when the run was a challenge.
		UserManager.CoinsToAdd = (MainLogic.ChallengeData != null); //Do the user gets coins for the challenge?
		MainLogic.WaitingForPayment = false;
		ScreenManager.GetInstance().Go("EndGameScreen");
	}
    #endregion
    #region Setters/Getters

	/// <summary>
	/// Also disables every BoxCollider2D on the player, so obstacles cannot collide with it while
	/// invincible.
	/// </summary>
	private void SetInvincible(bool enabled)
    {
		m_bInvincible = enabled;
		if(m_bInvincible)
        {
			m_fInvincibleCounter = 600;
			m_fInvincibleMeter =  12;
		}
        foreach(BoxCollider2D collider in GetComponents<BoxCollider2D>())
        {
            collider.enabled = !enabled;
        }
	}

    /// <summary>
    /// Switches each box collider off and back on, leaving its enabled state as before.
    /// </summary>
    private void ResetColliders()
    {
        foreach(BoxCollider2D collider in GetComponents<BoxCollider2D>())
        {
            collider.enabled = !collider.enabled;
            collider.enabled = !collider.enabled;
        }
    }

    private void SetColliders(bool enabled)
    {
        foreach (BoxCollider2D collider in GetComponents<BoxCollider2D>())
        {
            collider.enabled = enabled;
        }
    }

	/// <summary>
	/// Exactly one of the two sprites is visible: the live one or the dead one.
	/// </summary>
	private void SetDead(bool dead)
    {
		m_bDying = dead;
		PoopySprite.enabled = !dead;
		DeadPoopySprite.enabled = dead;
	}

    public void ShowMessage(string text)
    {
        ShowMessage(text, 1);
    }

	/// <summary>
	/// The message lasts 70 times multiplier frames of the Update timer. It starts at the small
	/// scale and grows through the show tween.
	/// </summary>
	public void ShowMessage(string text, int multiplier)
    {
        m_bMessageShow = true;

        if (MainLogic.ChallengeData != null && MainLogic.ChallengeData.Index == 0)
        {
            m_bTutorialMessageShow = true;
        }

        m_fMessageDuration = STANDARD_DURATION *multiplier; 
        m_fMessageTimer = 0;
        Message.transform.localScale = Vector3.one*MESSAGE_HIDE_SCALE;
        Message.GetComponent<TextMesh>().text = text;
        MessageRenderer.enabled = true;
    }

    /// <summary>
    /// Starts the hide tween from the full scale. The renderer is disabled by Update once that
    /// tween ends.
    /// </summary>
    public void HideMessage()
    {
        m_bMessageShow = false;
        m_bTutorialMessageShow = false;
        m_fMessageDuration = STANDARD_DURATION;
        m_fMessageTimer = 0;
        Message.transform.localScale = Vector3.one * MESSAGE_SHOW_SCALE;
    }

	public bool IsDying()
    {
		return m_bDying;
	}
    #endregion
}
/// <summary>
/// Wobbles the scale of the logo
/// </summary>
public class PoopyLogo : MonoBehaviour
{
	
	public GameObject Ball;
	public GameObject Shadow;

	public void Start () {}
	
	/// <summary>
	/// x and y scales oscillate between 0.75 and 0.85, a quarter cycle apart, with a period of
	/// about 0.63 seconds.
	/// </summary>
	public void Update()
    {
		float newX = 0.8f + 0.05f*Mathf.Cos(10 *Time.time);
		float newY = 0.8f + 0.05f*Mathf.Sin(10 * Time.time);
        transform.localScale = new Vector3(newX, newY, 1);
	}
	
}
