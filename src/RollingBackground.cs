/*
 * Keeps two stacks of sprite pieces, floors and slower parallax backgrounds, moving toward
 * positive y. New pieces are spawned below the lowest one and pieces past MAX_Y are removed. Each
 * frame Update tops up both lists, then moves them while the game or main menu is running. Moving
 * the floors also drives the player's walk animation through the cached Poopy script. The shared
 * static Speed is read by the player for its invincibility meter.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Handles the scrolling floors and backgrounds. Both lists are ordered oldest first; new pieces
/// are appended and pieces past MAX_Y are destroyed.
/// </summary>
public class RollingBackground : MonoBehaviour
{
    private const float MAX_Y = 24f;
    private const float MIN_Y = -8f;
    /// <summary>
    /// Vertical spacing between neighbouring pieces.
    /// </summary>
    private const float OBJECT_DISTANCE = 5.1f;
    private const int LAST_LEVEL_OFFSET = 7;
    private const int NEXT_LEVEL_OFFSET = 10;

	public GameObject TemplateBackground;
    public RullerElement Ruller;
    public Collider2D FloorCollider;
    public Sprite[] Floors;
    public Sprite[] Backgrounds;

	/// <summary>
	/// Shared scroll speed; floors move by it each frame and backgrounds by a tenth of it.
	/// </summary>
	public static Vector3 Speed = new Vector3(0f,0.01f,0f);
    public static Vector3 RollBackPosition = new Vector3(0f,-1f,0f);
	public static bool InMainMenu = false;
    private float m_nRullerWidth = 0.15f;

    private List<GameObject> m_arrFloors;
	private List<GameObject> m_arrBackgrounds;
	private int m_nFloorSpawnCount = 0;
	
	/// <summary>
	/// Spawn base: a new piece's y is this y plus the last piece's distance value, which puts it
	/// one spacing below the last piece.
	/// </summary>
	private static Vector3 ORIGINAL_POSITION = new Vector3(0,-8,0);
	private static Vector3 ORIGINAL_POSITION_FIRST = new Vector3(0,-1,0);
	
	private Poopy m_PoopyScript;
	private bool m_bScriptInitialized = false;

	private float m_fSpeedOffset = 0f;

    #region Monobehavior
	public void Awake ()
    {
		if(SkinManager.IsLoaded())
			RefreshVars();

	    instance = this;
    }

    /// <summary>
    /// Fills the screen at once: twelve pieces at y = -1 + 5.1 * i for i from 6 down to -5, i.e.
    /// 29.6 down to -26.5. The newest piece ends up lowest.
    /// </summary>
    public void Start ()
    {
        m_arrFloors = new List<GameObject>();
		m_arrBackgrounds = new List<GameObject>();

        for(int i= 6; i> -6; i--)
        {
            Vector3 position = new Vector3(ORIGINAL_POSITION_FIRST.x, ORIGINAL_POSITION_FIRST.y + OBJECT_DISTANCE*i, ORIGINAL_POSITION_FIRST.z);
            SpawnFloor(position);
    		SpawnBackground(position);
        }
    }

	public void OnDestroy()
    {
		Speed = Vector3.zero;
	}

    public void Update ()
    {
        if(PopupManager.IsShowing())
        {
            return;
        }

        // Equals the last piece's y + 2.9. A new piece is spawned at that value - 8, one spacing
        // below it, once the last piece rises above y = -12.9.
        float lastWallDistance = m_arrFloors[m_arrFloors.Count-1].transform.position.y - MIN_Y - OBJECT_DISTANCE;
		float lastBackDistance = m_arrBackgrounds[m_arrBackgrounds.Count - 1].transform.position.y - MIN_Y - OBJECT_DISTANCE;

        if (m_arrFloors.Count == 0 ||  lastWallDistance > -10)
        {
			Vector3 position = new Vector3(ORIGINAL_POSITION.x, ORIGINAL_POSITION.y + lastWallDistance, ORIGINAL_POSITION.z);
            SpawnFloor(position);
        }

		if(m_arrBackgrounds.Count == 0 || lastBackDistance > -10)
        {
			Vector3 position = new Vector3(ORIGINAL_POSITION.x, ORIGINAL_POSITION.y + lastBackDistance, ORIGINAL_POSITION.z);
			SpawnBackground(position);
		}

        MoveFloor(InMainMenu || MainLogic.StartMoving); // InMainMenu moves the background
		MoveBackground(InMainMenu || MainLogic.StartMoving);

        if(MainLogic.PoopyObject == null)
        {
            return;
        }
        // The player script is cached once; until then MoveFloor moves pieces without animating
        // the player.
        if(!m_bScriptInitialized && MainLogic.PoopyObject.GetComponent<Poopy>() != null)
        {
            m_PoopyScript = MainLogic.PoopyObject.GetComponent<Poopy>();
            m_bScriptInitialized = true;
        }
    }

    #endregion    
    #region Logic
	/// <summary>
	/// Used by the player's tutorial death branch to move every floor piece down by one unit per
	/// call.
	/// </summary>
	public void RollBack()
    {
		foreach(GameObject gameObject in m_arrFloors)
        {
			gameObject.transform.position += RollBackPosition;
		}
	}

    private void SpawnFloor(Vector3 position)
    {
        m_nFloorSpawnCount++;
        GameObject floorMold = (GameObject)Instantiate(TemplateBackground, position, Quaternion.identity);
        SpriteRenderer renderer = floorMold.GetComponent<SpriteRenderer>();
        m_arrFloors.Add(floorMold);
        
        if(Floors != null && Floors.Length > 0)
        {
            renderer.sprite = Floors[Random.Range(0, Floors.Length)];
            renderer.sortingOrder = -10;
        }

        // Rewrites every floor's z after each spawn.
        ResetFloorHeights();
        if(MainLogic.ChallengeData != null)
        {
            Color col = ConstantManager.BK_COLORS[MainLogic.ChallengeData.BackgroundColor];

            // The first six floors spawned use the previous level's color. Floors spawned within
            // 10 units of the challenge end use the next color, which takes precedence (for end
            // point 100, from height 90).
            if (m_nFloorSpawnCount < LAST_LEVEL_OFFSET)
                col = ConstantManager.BK_COLORS[MainLogic.ChallengeData.PrevColor];

            if (MainLogic.CurrentHeight > MainLogic.ChallengeData.EndPoint - NEXT_LEVEL_OFFSET)
                col = ConstantManager.BK_COLORS[MainLogic.ChallengeData.NextColor];
            renderer.color = col;
        }
        else
        {
            // default bk color
            Color col = Color.white; // default
            renderer.color = col;
        }
    }

	private void SpawnBackground(Vector3 position)
    {
		GameObject floorMold = (GameObject)Instantiate(TemplateBackground, position, Quaternion.identity);
        
        // Background pieces come from the floor template, so their box colliders are switched off.
        foreach(BoxCollider2D collider in floorMold.GetComponents<BoxCollider2D>())
        {
            collider.enabled = false;
        }

		SpriteRenderer renderer = floorMold.GetComponent<SpriteRenderer>();
		m_arrBackgrounds.Add(floorMold);
		
		if(Backgrounds != null && Backgrounds.Length > 0)
        {
			renderer.sprite = Backgrounds[Random.Range(0,Backgrounds.Length)];
			renderer.sortingOrder = -20;
			renderer.color = Color.white;
		}
		
		ResetBackgroundHeights();
	}

    private void ResetFloorHeights()
    {
        float currentHeight = 0;
        foreach(GameObject element in m_arrFloors)
        {
            // Gives z = 0, -0.1, -0.2 and so on in list order, from oldest to newest.
            element.transform.position = new Vector3(element.transform.position.x, element.transform.position.y, currentHeight);
            currentHeight -= 0.1f;
        }
    }

	private void ResetBackgroundHeights()
    {
		float currentHeight = 0;
		foreach(GameObject element in m_arrBackgrounds)
        {
			element.transform.position = new Vector3(element.transform.position.x, element.transform.position.y, currentHeight);
			currentHeight -= 0.1f;
		}
	}
	
	private void MoveFloor (bool move)
    {
        if(!move)
            return;

        List<GameObject> arrToRemove = new List<GameObject>();
        foreach(GameObject gameObject in m_arrFloors)
        {
            // Checked before the move, so a piece is removed on the frame after it passes MAX_Y.
            if(gameObject.transform.position.y > MAX_Y)
            {
                arrToRemove.Add(gameObject);
            }
            gameObject.transform.position = gameObject.transform.position + Speed*Time.timeScale;
        }

        foreach(GameObject gameObject in arrToRemove)
        {
            m_arrFloors.Remove(gameObject);
            Destroy(gameObject);
        }

        if(m_PoopyScript == null)
            return;

		// The skin offset keeps the walk animation running even at very low scroll speeds.
		m_PoopyScript.Animate(m_fSpeedOffset + Speed.y);
    }

	private void MoveBackground (bool move)
    {
        if(!move)
            return;

		List<GameObject> arrToRemove = new List<GameObject>();
		foreach(GameObject gameObject in m_arrBackgrounds)
        {
			if(gameObject.transform.position.y > MAX_Y)
            {
				arrToRemove.Add(gameObject);
			}
			gameObject.transform.position = gameObject.transform.position + 0.1f*Speed*Time.timeScale;
		}
		
		foreach(GameObject gameObject in arrToRemove)
        {
            m_arrBackgrounds.Remove(gameObject);
            Destroy(gameObject);
		}
    }

	public void RefreshVars()
    {
		// With constant animation enabled, Animate always gets at least 0.1 on top of the scroll
		// speed.
		if(bool.Parse(SkinManager.GetVar("CONSTANT_ANIMATION")))
			m_fSpeedOffset = 0.1f;

		Floors = SkinManager.GetAllSprites("background").ToArray();
		Backgrounds = SkinManager.GetAllSprites("far_background").ToArray();
	}

    private static RollingBackground instance;
    public static RollingBackground GetInstance()
    {
        return instance;
    }
    #endregion
}
