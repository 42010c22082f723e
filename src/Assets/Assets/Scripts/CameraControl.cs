/*
 * Runs one level of the game from the camera object. Each level is built by NewLevel, which tears
 * down the previous one, generates a tile map, places resource spawners, a converter, the player,
 * two enemies and four slaves, and shares the map through CharacterCore. Every frame, Update turns
 * mouse clicks into slave selection and move orders and places edge-of-screen arrows for hurt
 * slaves. FixedUpdate refills and grows the enemy list, and LateUpdate moves the camera, sets draw
 * order by height and pushes overlapping enemies apart. OnGUI draws the score, the pause box and
 * the high-score screen, switched by the static showScores flag.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class CameraControl : MonoBehaviour
{
    public enum CameraMode
    {
        OverviewMode,
        FollowMode,
    };

    #region Public Member Variables

    /// <summary>
    /// Copied from PlayerControl.score at the start of every Update so OnGUI can draw it.
    /// </summary>
    public int score;

    public Texture2D tileSheet;

    public GameObject backgroundRenderer;

    public Transform playerPrefab;
    public Transform enemyPrefab;
    public Transform slavePrefab;

    public Transform pointerPrefab;
    public Transform arrowPrefab;

    public GameObject resourceSpawnerPrefab;
    /// <summary>
    /// Rebuilt by each NewLevel; the old entries are destroyed first, so the list only holds
    /// spawners of the current level.
    /// </summary>
    public List<ResourceSpawner> resourceSpawners;

    public GameObject resourceConverterPrefab;
    public ResourceConverter resourceConverter;

    public float cameraSpeed = 10.0f;
    public float slaveSelectionRadius = 1.0f;
    public CameraControl.CameraMode mode = CameraMode.FollowMode;

    #endregion

    #region Private Member Variables

    /// <summary>
    /// Limits the overview camera in CamMove; the camera centre is clamped so the whole view stays
    /// inside this 100 by 98 world rectangle.
    /// </summary>
    private Rect boundingBox = new Rect(0, 0, 100, 98);

    private TileMap map;

    private Sprite background;

    private Transform player;
    private Transform selected;
    /// <summary>
    /// Stays null until the first NewLevel, so FixedUpdate skips enemy handling before then.
    /// </summary>
    private List<Transform> enemies = null;

    private Texture2D titleImage = null;
	
	#endregion
	
    #region Public Methods
	
    /// <summary>
    /// True while the title and high-score screen is up; the next key press in Update starts a
    /// level and clears it.
    /// </summary>
    public static bool showScores = true;
    // Use this for initialization
    void Start()
    {
        // Puts the background behind everything, and the pointer and arrows in front, using the
        // extremes of the short range.
        backgroundRenderer.GetComponent<SpriteRenderer>().sortingOrder = short.MinValue;
        pointerPrefab.GetComponent<SpriteRenderer>().sortingOrder = short.MaxValue;
        arrowPrefab.GetComponent<SpriteRenderer>().sortingOrder = short.MaxValue;

        // Start already builds a level behind the score screen, and the first key press in Update
        // builds a fresh one.
        NewLevel();
        showScores = true;
        titleImage = Resources.Load("Images/title") as Texture2D;
    }

    void NewLevel()
    {
        Debug.Log("new level requested");
        if (background != null)
        {
            Destroy(background);
        }

        if (player != null && player.gameObject != null)
        {
            Destroy(player.gameObject);
        }

        // Clear enemies
        foreach (GameObject e in GameObject.FindGameObjectsWithTag("Enemy"))
        {
            Destroy(e);
        }

        // Clear slaves
        foreach (GameObject s in GameObject.FindGameObjectsWithTag("Slave"))
        {
            Destroy(s);
        }

        // clean resource spawners
        if (resourceSpawners != null)
        {
            foreach (ResourceSpawner spawner in resourceSpawners)
            {
                Destroy(spawner.gameObject);
            }

        }

        // clear the resource converter
        if (resourceConverter != null)
        {
            Destroy(resourceConverter.gameObject);
        }

        // Create tile map
        map = new TileMap(tileSheet, (uint)(System.DateTime.Now.ToBinary()));
        background = map.RenderMap( 50,  50);
        // Shared statically so every character uses this level's map.
        CharacterCore.map = map;

        // Create the color receptacle
        resourceSpawners = new List<ResourceSpawner>();
        foreach (Vector2 point in map.resourceSpawners)
        {
            GameObject resource = GameObject.Instantiate(resourceSpawnerPrefab);        
            ResourceSpawner rs = resource.GetComponent<ResourceSpawner>();
            rs.transform.position = new Vector3(point.x, 100 - point.y);
            resourceSpawners.Add(rs);
        }

        GameObject converter = GameObject.Instantiate(resourceConverterPrefab);
        resourceConverter = converter.GetComponent<ResourceConverter>();
        resourceConverter.GetComponent<SpriteRenderer>().sortingOrder = short.MaxValue;
        resourceConverter.transform.position = new Vector3(map.resourceConverter.x, 100 - map.resourceConverter.y);
            
        // The player spawns somewhere in the central 60 by 60 area, 20 units in from each side.
        player = Instantiate(playerPrefab, FindSpawnPoint(new Rect(20, 20, 60, 60)), Quaternion.identity);
       

        // customized spawning of the enemies
        enemies = new List<Transform>();
        EnemyController.killCounter = 1;
        for (int i = 0; i < 2; i++)
        {
            // Enemies spawn in the 80 by 80 area but at least the avoid range of 10 from the
            // player.
            Vector2 spawn = FindSpawnPoint(new Rect(10, 10, 80, 80), player.transform.position, 10);
            enemies.Add(Instantiate(enemyPrefab, spawn, Quaternion.identity));
        }

        // Create slaves for player
        Rect newSlavePosition = new Rect(player.transform.position.x - 8, player.transform.position.y - 4, 16, 8);
        for (int i = 0; i < 4; i++)
        {
            Vector2 spawn = FindSpawnPoint(newSlavePosition, player.transform.position, 1);
            Instantiate(slavePrefab, spawn, Quaternion.identity);
        }
        // The previous level's objects were destroyed above, so unused assets are released and
        // memory collected here.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
    #endregion

    #region Monobehavior Methods

    /// <summary>
    /// The avoid point defaults to the origin and the avoid range to 10.
    /// </summary>
    Vector2 FindSpawnPoint(Rect range, Vector2 avoid = new Vector2(), int avoidRange = 10)
    {
        return map.FindOpenTile(range, avoid, avoidRange, -1);
    }

    /* UPDATE()
     * Starts a new level from the score screen, handles slave selection
     * and commands, and places the damage arrows of hurt slaves.
     */
    void Update()
    {
        score = PlayerControl.score;
        if (showScores && Input.anyKeyDown)
        {
            NewLevel();
            showScores = false;
        }

        // Screen corners projected to the world at the camera's distance give the visible
        // rectangle used for the arrows.
        Vector3 mins = GetComponent<Camera>().ScreenToWorldPoint(new Vector3(0, 0, -transform.position.z));
        Vector3 maxs = GetComponent<Camera>().ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, -transform.position.z));
        Rect bounds = new Rect(mins, maxs - mins);

        // Each plane lies on one edge of the visible rectangle with its normal pointing inward.
        Plane right = new Plane(Vector3.right, mins);
        Plane up = new Plane(Vector3.up, mins);
        Plane left = new Plane(Vector3.left, maxs);
        Plane down = new Plane(Vector3.down, maxs);

        if (Input.GetMouseButtonDown(0))
        {
            // Attempt selection on slaves
            Vector2 mouseLocation = GetMousePositionAsWorldPosition();
            Vector2 nearestSlavePosition = new Vector2();
            Transform nearestSlave = FindNearest("Slave", mouseLocation, out nearestSlavePosition);
            // With no slaves, FindNearest reports an infinite position, so the distance is never
            // within the radius and the selection is cleared.
            if (Vector2.Distance(mouseLocation, nearestSlavePosition) < slaveSelectionRadius)
            {
                selected = nearestSlave;

                // call WasSelected on selected slave
                Slave selectedSlave = selected.gameObject.GetComponent<Slave>();
                selectedSlave.WasSelected();
            }
            else
            {
                // clear selections
                selected = null;
                Debug.Log(map.GetTileType(new Vector2(mouseLocation.x, 100 - mouseLocation.y)));
            }

            
        }
        else if (Input.GetMouseButtonDown(1) && selected)
        {
            Slave selectedSlave = selected.gameObject.GetComponent<Slave>();
            selectedSlave.SetDestination(GetMousePositionAsWorldPosition(), true);
        }

        foreach (GameObject slaveObject in GameObject.FindGameObjectsWithTag("Slave"))
        {
            Slave slave = slaveObject.GetComponent<Slave>();

            if (slave.InPain())
            {
                // The arrow is created once while the slave is hurt and tinted by its health
                // fraction, then fades by one alpha unit per second.
                if (slave.damageArrow == null)
                {
                    slave.damageArrow = Instantiate(arrowPrefab).gameObject;
                    slave.damageArrow.GetComponent<SpriteRenderer>().color = CharacterCore.ColorForHealth(slave.health / slave.maxHealth);
                }
                else
                {
                    Color color = slave.damageArrow.GetComponent<SpriteRenderer>().color;
                    color.a -= Time.deltaTime;
                    slave.damageArrow.GetComponent<SpriteRenderer>().color = color;
                }

                // The angle is reset each frame before rotating, so the rotations do not pile up;
                // the rotation also moves the arrow, but its position is set again below.
                slave.damageArrow.transform.eulerAngles = new Vector3(0, 0, 45);

                Vector3 v = slave.transform.position - transform.position;
                v.z = 0;
                float angle = Mathf.Rad2Deg * Mathf.Atan2(v.y, v.x);
                slave.damageArrow.transform.RotateAround(Vector3.zero, Vector3.forward, (angle + 180));

                Ray ray = new Ray(transform.position, v);
                float distance = 0;

                // The ray from the camera toward the slave first meets the left or right edge of
                // the view, depending on which one lies ahead.
                if (!right.Raycast(ray, out distance))
                {
                    left.Raycast(ray, out distance);
                }

                Vector3 pt = ray.GetPoint(distance - 0.8f);
                
                // If the point 0.8 units back from that side edge is outside the view, the ray
                // meets the top or bottom edge first, so that edge is used instead.
                if (!bounds.Contains(pt) && !down.Raycast(ray, out distance))
                {
                    up.Raycast(ray, out distance);
                }

                pt = ray.GetPoint(distance - 0.8f);
                pt.z = -5; // this looks nicer if it it slightly off the plane
                
                slave.damageArrow.transform.position = pt;

                // The arrow is only shown while the slave itself is off screen.
                slave.damageArrow.GetComponent<SpriteRenderer>().enabled = !bounds.Contains(slave.transform.position);
            }
            else if (slave.damageArrow != null)
            {
                // Once the slave is no longer in pain its arrow is removed, so a new one is made
                // at full colour next time.
                Destroy(slave.damageArrow);
                slave.damageArrow = null;
            }
        }
    }

    /* FIXED UPDATE
     * Respawns killed enemies and adds a new enemy once enough have been killed
     */
    void FixedUpdate()
    {
        if (enemies == null || enemies.Count == 0)
        {
            return;
        }

        for (int i = 0; i < enemies.Count; i++)
        {
            // Destroyed enemies compare equal to null, so each killed enemy is replaced in its own
            // slot.
            if (enemies[i] == null)
            {
                Vector2 spawn = FindSpawnPoint(new Rect(10, 10, 80, 80), player.transform.position, 10);
                enemies[i] = Instantiate(enemyPrefab, spawn, Quaternion.identity);
            }
        }

        // When the kill counter reaches the enemy count, one more enemy joins and the score rises
        // by 150 times the new count; with 2 enemies this makes 3 and adds 450.
        if (EnemyController.killCounter == enemies.Count)
        {
            Vector2 spawn = FindSpawnPoint(new Rect(10, 10, 80, 80), player.transform.position, 10);
            enemies.Add(Instantiate(enemyPrefab, spawn, Quaternion.identity));
            EnemyController.killCounter = 1;
            PlayerControl.IncreaseScore(150 * enemies.Count);
        }
        
    }

    // For dynamic depth etc
    void LateUpdate()
    {
        // The camera moves before draw order and the pointer are set, so they match this frame's
        // view.
        RunCameraStateMachine();

        // update character depth
        foreach (CharacterCore character in CharacterCore.allCharacters)
        {
            // bring the depth up to the top of the displayed screen
            character.GetComponent<SpriteRenderer>().sortingOrder = Mathf.FloorToInt(Mathf.Clamp( -character.transform.position.y * 600 + 30000, short.MinValue,short.MaxValue));
        }

        GameObject[] enemyObjects = GameObject.FindGameObjectsWithTag("Enemy");

        // Each pair of enemies is checked once, because j starts after i.
        for(int i = 0; i<enemyObjects.Length - 1; i++)
        {
            EnemyController eci = enemyObjects[i].GetComponent<EnemyController>();
            Rect ri = CharacterCore.RectToWorldSpace( eci.transform, eci.hitBox);
            for (int j = i + 1; j < enemyObjects.Length; j++)
            {
                EnemyController ecj = enemyObjects[j].GetComponent<EnemyController>();
                Rect rj = CharacterCore.RectToWorldSpace(ecj.transform, ecj.hitBox);

                if (ri.Overlaps(rj))
                {
                    // bounch enemies off one another
                    Vector3 disp = (eci.transform.position - ecj.transform.position).normalized;

                    eci.transform.position += disp/20;
                    ecj.transform.position -= disp/20;
                }
            }
        }

        backgroundRenderer.GetComponent<SpriteRenderer>().sprite = background;

        // Splat that pointer on the currently selected guy
        if (selected)
        {
            pointerPrefab.GetComponent<SpriteRenderer>().enabled = true;
            pointerPrefab.position = selected.position;
            // The pointer bobs between 0.8 and 1.0 units above the selected slave and sits 0.5
            // units nearer the camera.
            pointerPrefab.Translate(new Vector3(0, 0.8f + Mathf.Abs(Mathf.Sin(Time.time * 4) * 0.2f), -0.5f));
        }
        else
        {
            pointerPrefab.GetComponent<SpriteRenderer>().enabled = false;
        }
    }
    #endregion

    #region Camera Control
    /* Runs the Camera State Machine
     */
    void RunCameraStateMachine()
    {
        // Each mode method returns the next mode; both return their own, so the mode only changes
        // when the public field is set from elsewhere.
        switch (mode)
        {
            case CameraMode.OverviewMode:
                mode = OverviewMode();
                break;
            case CameraMode.FollowMode:
                mode = FollowMode();
                break;
            default:
                mode = FollowMode();
                break;
        }
    }


    CameraMode FollowMode()
    {
        // Before the first level has a background there are no level bounds, so the camera stays
        // put.
        if (background == null)
        {
            return CameraMode.FollowMode;
        }

        Bounds levelBounds = background.bounds;
        // The level rectangle comes from the background sprite's bounds and is passed to the
        // follower as a limit.
        Rect levelRect = new Rect(levelBounds.min.x, levelBounds.min.y, levelBounds.max.x - levelBounds.min.x, levelBounds.max.y - levelBounds.min.y);

        // Do the camera.
        if (player != null)
        {
            GetComponent<FollowTarget>().DoFollow(player.position, levelRect);
        }

        return CameraMode.FollowMode;
    }

    CameraMode OverviewMode()
    {
        // Update position.
        CamMove();
        // Return state.
        return CameraMode.OverviewMode;
    }
    /* CAMMOVE
     * Moves the camera by the input axes and keeps it inside the bounding box
     */

    void CamMove()
    {

        float horizontal = Input.GetAxis("Horizontal");
        float vertical = Input.GetAxis("Vertical");
        
        // Scaled by frame time, so the speed is in world units per second.
        var x = horizontal * cameraSpeed * Time.deltaTime;
        var y = vertical * cameraSpeed * Time.deltaTime;

        transform.Translate(x, y, 0);

        Vector3 mins = GetComponent<Camera>().ScreenToWorldPoint(new Vector3(0, 0, -transform.position.z));
        Vector3 maxs = GetComponent<Camera>().ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, -transform.position.z));

        float halfWidth = (maxs.x - mins.x)/2;
        float halfHeight = (maxs.y - mins.y)/2;

        // For example, a view 20 units wide gives a half width of 10, so x is clamped to 10
        // through 90.
        float xPosition = Mathf.Clamp(transform.position.x, boundingBox.xMin + halfWidth, boundingBox.xMax - halfWidth);
        float yPosition = Mathf.Clamp(transform.position.y, boundingBox.yMin + halfHeight, boundingBox.yMax - halfHeight);
        
        transform.position = new Vector3(xPosition, yPosition, transform.position.z);
    }
    #endregion


    // utility methods

    Vector2 GetMousePositionAsWorldPosition()
    {
        Camera cam = GetComponent<Camera>();
        Vector2 mouseScreenPos = Input.mousePosition;
        Vector3 p = cam.ScreenToWorldPoint(new Vector3(mouseScreenPos.x, mouseScreenPos.y, cam.nearClipPlane));
        return new Vector2(p.x, p.y);
    }

    public static Transform FindNearest(string tag, Vector2 position)
    {
        return FindNearest(tag, position, out _);
    }

    // none: null, infinitely far
    public static Transform FindNearest(string tag, Vector2 position, out Vector2 nearestPosition)
    {
        Transform nearest = null;
        // Starting at infinity makes the first candidate always win; with no candidates the result
        // is null at infinity.
        nearestPosition = new Vector2(Mathf.Infinity, Mathf.Infinity);
        foreach (GameObject candidate in GameObject.FindGameObjectsWithTag(tag))
        {
            // Strict less-than keeps the first one found when two are equally near.
            if (Vector2.Distance(position, candidate.transform.position) < Vector2.Distance(position, nearestPosition))
            {
                nearest = candidate.transform;
                nearestPosition = nearest.position;
            }
        }
        return nearest;
    }

    public void OnGUI()
    {
        GUIStyle box = new GUIStyle(GUI.skin.box);
        box.fontSize = 24;
        box.alignment = TextAnchor.UpperRight;
        GUIStyle label = new GUIStyle(GUI.skin.label);
        label.fontSize = 32;
        label.alignment = TextAnchor.MiddleCenter;

        GUIStyle smallLabel = new GUIStyle(label);
        smallLabel.fontSize = 24;
        smallLabel.alignment = TextAnchor.UpperLeft;


        if (!showScores)
        {
            Rect scorebox = new Rect(Screen.width - 200, 0, 200, 36);
            // Drawn once blank and then with the text, the same doubling used for the other boxes.
            GUI.Box(scorebox, " ", box); // Background
            GUI.Box(scorebox, "Score: " + score, box); // Score text
        }

        

        if (PlayerControl.paused)
        {
            Rect pausebox = new Rect(Screen.width * 0.3f, Screen.height * 0.3f, Screen.width * 0.4f, Screen.height * 0.4f);
            GUI.Box(pausebox, " ", box); // Background
            GUI.Box(pausebox, " ", box); // doubled because box transparency issues
            // The label shows only during the first half of each second, so it blinks.
            if(System.DateTime.Now.Millisecond < 500) {GUI.Label(pausebox, "PAUSED\n\nPress Any Key", label);}
            // Returning here hides the high-score screen while paused.
            return;
        }

        if (showScores)
        {
            // Integer division keeps the panels aligned; at 1024 pixels wide, 1024 / 3 * 2 = 682,
            // so this panel is 342 wide and the score box starts at x = 382 with width 622.
            Rect whiteout = new Rect(20, 20, 
                                     Screen.width - (Screen.width / 3) * 2, Screen.height - 40);
            
            Rect scorebox = new Rect(40 + (Screen.width - (Screen.width / 3) * 2), 20,
                                     (Screen.width / 3) * 2 - 60, 50);
            
            GUI.Box(whiteout, " ");
            GUI.Box(whiteout, " "); // doubled for transparency
            GUI.Box(scorebox, " ");
            GUI.Box(scorebox, " "); // doubled for transparency
            if(System.DateTime.Now.Millisecond < 500) {GUI.Label(scorebox, "Press Any Key to Start", label);}

            label.alignment = TextAnchor.UpperCenter;
            GUI.Label(whiteout, "HIGH SCORES", label);
            for (int i = 0; i < 10; i++)
            {
                // Up to ten stored scores under keys "score 0" to "score 9"; a missing key gives
                // -1 and that row is skipped.
                int s = PlayerPrefs.GetInt("score " + i, -1);
                if (s < 0)
                {
                    continue;
                }
                // Rows are 36 pixels apart from y = 70, numbered from 1.
                GUI.Label(new Rect(40, 70 + (36 * i), Screen.width, Screen.height), string.Empty + (i + 1) + ":     " + s, smallLabel);
            }

            GUI.DrawTexture(new Rect(40 + (Screen.width - (Screen.width / 3) * 2), 120,
                                     (Screen.width / 3) * 2 - 60, Screen.height - 160),
                                     titleImage);


        }

    }
}
