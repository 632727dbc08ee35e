/*
 * Runs one play session and keeps run state in statics that other components read: CurrentHeight
 * places level elements, while StartMoving and RollingBackground.Speed drive their scroll. Start
 * prepares a new run or continues a challenge, plus a three-stage tutorial on first launch. Each
 * Update turns holding Fire1 into stored energy and slow motion, a release into a speed-up burst,
 * and every ten taps into faster climbing, then raises the height. Reaching a challenge's EndPoint
 * calls WinGame, which records rewards, scores and achievements through SaveScore before changing
 * screen.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

public class MainLogic : MonoBehaviour
{
	public static float CurrentHeight = 0;
	public static float MaxHeight = 0;
    public static float Score = 0;
	public static Challenge ChallengeData;
	/// <summary>
	/// When false, the next challenge Start keeps the current height and score. Start sets it back
	/// to true, so it lasts for one Start.
	/// </summary>
	public static bool Reset = true;

	public TextMesh ScoreText;
	public TextMesh ScoreTextShadow;

	public EnergyBar Energy;

	public static RollingBackground Roller;

	public static bool WaitingForPayment;
	public static bool ShowSaveMe;

    public static bool TouchInProgress;
    public static float IncreasingYSpeed;

	public const float STARTING_SPEED = 0.08f;
	public const float SPEED_LIMIT = 0.2f;
	public const float SPEED_INCREMENT = 0.05f;

	private const float WHEEL_MULT = 1.0f;
	private const float TOUCH_MULT = 0.02f;
	private const float TOUCH_EPS = 0.0001f;

	private const int STOP_DELAY = 5;
	private const int TAP_COUNTER_LIMIT = 10;
	/// <summary>
	/// Holding charges 0.03 per frame up to ENERGY_MAX, which takes 50 frames. A release bursts
	/// only above ENERGY_UNIT, which is also the base drain per burst frame.
	/// </summary>
	private const float ENERGY_UNIT = 0.1f;
	private const float ENERGY_MAX = 1.5f;

	private const float TIMESCALE_MIN = 0.3f;
	private const float TIMESCALE_MAX = 2.0f;

	private int m_nTouchCounter;
	private int m_nTapCounter;

    private float m_fEnergy;

    private static int scale;
    private static int prev;

	private bool m_bWon;

	private bool m_bReadySoundPlayed;
	private bool m_bReleaseSoundPlayed;
	
	private PurchaseOverlay m_purchaseOverlay;

	private float m_fOldScore;
	private bool m_bAnimateScore;
	private float m_fScoreScale = SCORE_SCALE_MIN;
	private float m_fScoreInc = 0.02f;

	private static float SCORE_SCALE_MIN = 0.3f;
	private static float SCORE_SCALE_MAX = 0.4f;

	public static GameObject PoopyObject;
	public static Poopy PoopyScript;
	private Vector3 m_objPoopyNormalScale;

	public static bool TutorialMode = false;
	public static bool StartMoving = false;
	public static bool JustCompletedTutorial = false;
	private static int m_nTutorialCounter = 0;

	public struct TutorialText
	{
		public string text;
		public bool completed;
	}

	private int m_nCurrentTutorialStage;
	private List<TutorialText> m_arrTutorialStages;

	public void Start()
	{
		if (PlayerPrefs.GetInt("PLAYED_TUTORIAL") == 0) 
		{
			TutorialMode = true;
			m_nCurrentTutorialStage = 0;
			m_arrTutorialStages = new List<TutorialText>();

			TutorialText a = new TutorialText();
			a.completed = false;
			a.text = "TOUCH AND HOLD\nTO SLOW DOWN TIME\nAND STORE ENERGY";
			m_arrTutorialStages.Add(a);

			TutorialText b = new TutorialText();
			b.completed = false;
			b.text = "NOW RELEASE\nTO BURN ENERGY\nAND ACCELERATE";
			m_arrTutorialStages.Add(b);

			TutorialText c = new TutorialText();
			c.completed = false;
			c.text = "WELL DONE!\nUSE THESE POWERS\nTO AVOID OBSTACLES";
			m_arrTutorialStages.Add(c);
		}

		Time.timeScale = 1.0f;
		PoopyObject = GameObject.Find("Poopy");
		PoopyScript = PoopyObject.GetComponent<Poopy>();
		m_objPoopyNormalScale = PoopyScript.transform.localScale;
		
		Roller = this.GetComponent<RollingBackground>();
		RollingBackground.InMainMenu = false;

		m_purchaseOverlay = OverlayManager.GetInstance().GetOverlay("PurchaseOverlay").GetComponent<PurchaseOverlay>();
		OverlayManager.GetInstance().SetVisible(false, "ToolOverlay");
		OverlayManager.GetInstance().SetVisible(!TutorialMode, "PurchaseOverlay");

		bool allowPause = true;

		// Challenges start at StartingPoint unless Reset was cleared. The purchase overlay setting
		// here overrides the tutorial one: hidden on challenge index 0, and forced visible without
		// a pause button for the alltexts file.
		if (ChallengeData != null) 
		{
			if (Reset) 
			{
				CurrentHeight = ChallengeData.StartingPoint;
                Score = 0;
			}
			Reset = true;
			PlayerPrefs.SetInt("LASTCOLOR", ChallengeData.BackgroundColor);
			Camera.main.backgroundColor = ConstantManager.BK_COLORS[ChallengeData.BackgroundColor];
			OverlayManager.GetInstance().SetVisible(ChallengeData.Index != 0, "PurchaseOverlay");
			
			if (ChallengeData.File.Equals("alltexts")) 
			{
				allowPause = false; 
                OverlayManager.GetInstance().SetVisible(true, "PurchaseOverlay");
			}
			
		} else 
		{
			Camera.main.backgroundColor = ConstantManager.BK_COLORS[0];
			CurrentHeight = 0f;
			Score = 0;
		}
		
		IncreasingYSpeed = STARTING_SPEED;
		UserManager.NewGame = true;
		WaitingForPayment = false;
		JustCompletedTutorial = false;
		
		m_purchaseOverlay.SetPauseButton(allowPause);

		ScoreText.text = ScoreTextShadow.text = string.Empty;

		ScoreTextShadow.renderer.sortingOrder = ScoreText.renderer.sortingOrder - 1;
    }

	/// <summary>
	/// Time.timeScale is global, so slow motion or a burst would otherwise carry into the next
	/// screen.
	/// </summary>
	public void OnDestroy()
	{
		Time.timeScale = 1.0f;
		m_purchaseOverlay.SetPauseButton(false);
	}

	public void WinGame()
	{
        SoundManager.GetInstance().PlaySound ("applause", false);
		
		
		// Climb since the challenge's start, or the whole height in free play, floored: a run from
		// 100 to 351.7 gives 251. Only positive values are added.
		int dist = Mathf.FloorToInt(ChallengeData == null? CurrentHeight : CurrentHeight - ChallengeData.StartingPoint);
        if (dist > 0)
        {
            UserManager.LastDistance += dist;
        }
        UserManager.DistanceToAdd = UserManager.LastDistance > 0;

		string next = "AllTextsScreen";
		SaveScore();

		if(ChallengeData != null) { ChallengeData.Complete(this); }
		ScreenManager.GetInstance().Go(ScreenManager.GetInstance().GetScreenName() == next? next :"EndGameScreen");
	}

	public void SaveScore()
	{
		UserManager.CoinsToAdd = true;
        // Free play rewards the truncated Score. Challenges pay CompletedReward once completed,
        // else Reward, and challenge index 0 pays Reward only while PLAYED_TUTORIAL is unset.
        UserManager.LastReward = ChallengeData == null ? (int)Score : ChallengeData.Completed ? ChallengeData.CompletedReward : ChallengeData.Reward;
        UserManager.LastScore = (int)CurrentHeight;
		
		if (ChallengeData != null) 
		{
			if (ChallengeData.Index == 0)
			{
				UserManager.LastReward = PlayerPrefs.GetInt("PLAYED_TUTORIAL") != 0? 0 : ChallengeData.Reward;
			}
			
		}

		int prev = PlayerPrefs.GetInt("MAX_SCORE", 0);
		if (prev < UserManager.LastScore) 
		{
			PlayerPrefs.SetInt("MAX_SCORE", UserManager.LastScore);
		}

		if (ChallengeData == null) 
		{
			AchievementManager.GetInstance().Track("GAMES_PLAYED", 1, AchievementManager.TargetType.Increment);
		}

		if(Social.localUser.authenticated) {
			Social.ReportScore(UserManager.LastScore, "YOUR_LEADERBOARD_ID", null); // Null indicates that no callback is required.
		}

		// A zero score stops before achievements and the multiplayer publish.
		if (UserManager.LastScore == 0)
			return;
		
		AchievementManager.GetInstance().Track("SCORE_CURRENT", UserManager.LastScore, AchievementManager.TargetType.Overwrite);
		// Checked against the stored SCORE_HIGH before the next line raises it, so this counts
		// runs that beat the previous best.
		if (AchievementManager.GetInstance().Get("SCORE_HIGH") < UserManager.LastScore) 
		{
			AchievementManager.GetInstance().Track("SCORE_CONSECUTIVE_HIGH", 1, AchievementManager.TargetType.Increment);
		}
		AchievementManager.GetInstance().Track("SCORE_HIGH", UserManager.LastScore, AchievementManager.TargetType.IfLarger);

		if (AchievementManager.GetInstance().Get("PW_BOUGHT_GAME") <= 0) 
		{
			AchievementManager.GetInstance().Track("SCORE_HIGH_NOPOWERUPS", UserManager.LastScore, AchievementManager.TargetType.IfLarger);
		}
		
		MultiplayerManager.GetInstance().PublishScore();
	}

	public void Update()
	{
		
		if (PopupManager.IsShowing()) return;

		if (Input.GetButtonDown("Fire1")) 
		{
			m_nTapCounter++;
		}

		if (Input.GetButton("Fire1")) 
		{
			// While dying, holding only resets time and returns, skipping the height, win and
			// score steps this frame.
			if (PoopyScript.IsDying()) 
			{
				Time.timeScale = 1.0f;
				return;
			}

			if (TutorialMode && m_nCurrentTutorialStage == 0) 
			{
				// Stage 0 completes once a hold fills the energy; hiding the message lets the
				// block below show the next stage.
				if (m_fEnergy >= ENERGY_MAX)
				{
					TutorialText tut = m_arrTutorialStages[m_nCurrentTutorialStage];
					tut.completed = true;
					m_nCurrentTutorialStage++;
					
					PoopyScript.HideMessage();
				}
			}

			// Squash by time scale: at the 0.3 floor the ratio clamps to 0.9, so the sprite gets
			// wider and 10% shorter.
			float mod = Mathf.Clamp((Time.timeScale - TIMESCALE_MIN)/1.7f, 0.9f, 1.1f);
			PoopyScript.transform.localScale = new Vector3(m_objPoopyNormalScale.x / mod, m_objPoopyNormalScale.y * mod, m_objPoopyNormalScale.z);
			
			if (m_fEnergy < ENERGY_UNIT) 
			{
				SoundManager.GetInstance().PlaySound("loading", false);
				m_bReadySoundPlayed = false;
			} else 
			if (m_fEnergy >= ENERGY_MAX && !m_bReadySoundPlayed) 
			{
				SoundManager.GetInstance().PlaySound("ready", false);
				m_bReadySoundPlayed = true;
			}
			m_fEnergy += m_fEnergy < ENERGY_MAX? 0.03f : 0f;
			
			// Energy was just added, so the first held frame from scale 1 and zero energy gives 1
			// - (0.03 + 0.03 / 1.5) = 0.95, and the next gives 0.88. The fall speeds up until
			// TIMESCALE_MIN.
			float subtraction = Time.timeScale - (Time.timeScale > TIMESCALE_MIN? 0.03f + m_fEnergy/ENERGY_MAX  : 0f);
			
			Time.timeScale = subtraction > TIMESCALE_MIN? subtraction : TIMESCALE_MIN;
			
			m_bReleaseSoundPlayed = false;
		} 
		else 
		if (m_fEnergy > ENERGY_UNIT) 
		{
			float mod = Mathf.Clamp((Time.timeScale - TIMESCALE_MIN)/1.7f, 0.6f, 1.4f);
			PoopyScript.transform.localScale = new Vector3(m_objPoopyNormalScale.x / mod, m_objPoopyNormalScale.y * mod, m_objPoopyNormalScale.z);
			
			// check is the climb speed's fraction from STARTING_SPEED to SPEED_LIMIT, so each
			// burst frame drains 0.1 at the slowest speed and 0.2 at the limit.
			float check = (IncreasingYSpeed - STARTING_SPEED) / (SPEED_LIMIT - STARTING_SPEED);
			
			if(!m_bReleaseSoundPlayed)
			{
				SoundManager.GetInstance().PlaySound("release", false);
				m_bReleaseSoundPlayed = true;
			}
			
			m_fEnergy -= ENERGY_UNIT + check * ENERGY_UNIT;
			
			// The limit is tested before adding, so growth stops only once the scale is at or past
			// TIMESCALE_MAX. With full energy at starting speed, a scale of 0.3 becomes 1.7 after
			// the drain to 1.4, then 3.0.
			Time.timeScale += Time.timeScale < TIMESCALE_MAX? m_fEnergy : 0.0f;
		} 
		else 
		{
			// No hold and no usable energy, including after a burst drains; stage 1 completes
			// here.
			m_fEnergy = 0f;
			
			if (TutorialMode && m_nCurrentTutorialStage == 1)
			{
				TutorialText tut = m_arrTutorialStages[m_nCurrentTutorialStage];
				tut.completed = true;
				m_nCurrentTutorialStage++;
				PoopyScript.HideMessage();
			}
			PoopyScript.transform.localScale = m_objPoopyNormalScale;
			// Eases back 0.2 per frame and snaps to 1 at or below 1.1, which also ends slow
			// motion: 3.0, 2.8, ... 1.2, then 1.
			if (Time.timeScale > 1.1f) 
			{
				Time.timeScale -= SPEED_LIMIT;
			} 
			else 
			{
				Time.timeScale = 1f;
			}
		}
		
		Energy.SetValue( (int) ((m_fEnergy/ENERGY_MAX) * 100) );

		// A stage's text shows whenever the message is hidden; showing stage 2 ends the tutorial
		// at once.
		if (TutorialMode && (!PoopyScript.Message.renderer.enabled && m_nCurrentTutorialStage < m_arrTutorialStages.Count)) 
		{
			PoopyScript.ShowMessage(m_arrTutorialStages[m_nCurrentTutorialStage].text);
			if (m_nCurrentTutorialStage == 2)
			{
				m_nCurrentTutorialStage++;
				JustCompletedTutorial = true;

				CompleteTutorial();
			}
		}

		// Every ten presses raise the climb speed one step: 0.08, 0.13, 0.18, then capped at 0.2.
		if (m_nTapCounter >= TAP_COUNTER_LIMIT) 
		{
			MainLogic.IncreasingYSpeed = Mathf.Min(MainLogic.IncreasingYSpeed + SPEED_INCREMENT, SPEED_LIMIT);

			m_nTapCounter = 0;
			
		}

		if (StartMoving)
		{
			// LevelElement adds this same step each frame, so elements scroll as the height rises.
			RollingBackground.Speed = new Vector3(0, IncreasingYSpeed * Time.timeScale, 0);
			CurrentHeight += IncreasingYSpeed * Time.timeScale;
		}

		// A challenge is won once, when its end is reached.
		if (ChallengeData != null && !m_bWon && CurrentHeight >= ChallengeData.EndPoint)
		{
			m_bWon = true;
			WinGame();
		}

		if (!TutorialMode) 
		{
			UpdateScore();

		}
    }

	/// <summary>
	/// Refreshes the text only when Score changes, then pulses the scale by 0.02 per frame past
	/// SCORE_SCALE_MAX and back below SCORE_SCALE_MIN, where it stops: about 0.30 up to 0.42, then
	/// down to 0.28. Only the main text scales.
	/// </summary>
	private void UpdateScore()
	{
		if (Score != m_fOldScore) 
		{
			ScoreText.text = ScoreTextShadow.text = string.Empty + Score;
			m_fOldScore = Score;
			m_bAnimateScore = true;
		}

		if (m_bAnimateScore) 
		{
			m_fScoreScale += m_fScoreInc;
			if (m_fScoreScale > SCORE_SCALE_MAX) 
			{
				m_fScoreInc = -m_fScoreInc;
			}

			if (m_fScoreScale < SCORE_SCALE_MIN) 
			{
				m_fScoreInc = -m_fScoreInc;
				m_bAnimateScore = false;
			}
		}
		ScoreText.transform.localScale = Vector2.one * m_fScoreScale;
	}

	/// <summary>
	/// Persists PLAYED_TUTORIAL so later Starts skip the tutorial, and shows the purchase overlay.
	/// </summary>
	private void CompleteTutorial()
	{
		TutorialMode = false;
        OverlayManager.GetInstance().SetVisible(!TutorialMode, "PurchaseOverlay");
		
		PlayerPrefs.SetInt("PLAYED_TUTORIAL", 1);
		AchievementManager.GetInstance().Track("TUTORIAL", 1, AchievementManager.TargetType.Overwrite);
	}

}
