/*
 * Drives one sheep runner, player or CPU, as chosen by Controllable. Both kinds collect followers
 * by sphere-casting every 0.25 s and taking a free follower, or one whose master has a lower
 * score. The player moves by mouse, keys or touch; a CPU steers a NavMeshAgent toward its nearest
 * target or a waypoint. FixedUpdate ties these together each physics step, wearing off boosts,
 * moving, and updating the labels. All movement stops once GameManager's clock reaches zero.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;

public class Runner : MonoBehaviour
{
    /// <summary>
    /// Used for ranking and chase decisions; a CPU with no followers reports 1 so it never ties at
    /// zero, while the raw score field stays 0.
    /// </summary>
    public float Score
    {
        get
        {
            float returnScore = score;

            // Mathf.clamp cpus scores so they're never 0
            if (!Controllable && score == 0)
            {
                returnScore = 1;
            }

            return returnScore;
        }
    }

    public bool Controllable;
    public Hat Hat;
    public Decoration Decoration;

    public Color TeamColour = Color.red;
    public Color WoolColour = Color.white;
    public Color HeadAndLegsColour = Color.black;

    public float Speed = 10f;
    public float CurrentSpeed;
    public Vector3 CurrentDirection;
    /// <summary>
    /// Eased toward 1 while moving and toward 0 when idle; it scales speed and also drives the
    /// animator's Speed value.
    /// </summary>
    public float SpeedModifier;

    public float score = 0;

    [SerializeField]
    private GameObject avatar;
    [SerializeField]
    private TextMeshPro labelScore;
    [SerializeField]
    private GameObject ring;
    [SerializeField]
    private Vector3 particleBoostPos = new Vector3(0f, -0.691f, -0.349f);
    [SerializeField]
    private float boostAmount = 2f;

    private bool boosted;
    /// <summary>
    /// A multiplier on speed, 1 when not boosted; Boost raises it to boostAmount and FixedUpdate
    /// lowers it again.
    /// </summary>
    private float currentBoost = 1f;

    private Transform target;

    private float startY;
    private float animBlendSpeed = 2f;
    private float fieldOfView = 359f;

    private Animator animator;

    public ControlMethod Controls;

    private Vector3 nextWaypoint;
    private SoundManager soundManager;
    private Vector2 touchDownPos;
    private Rigidbody myRigidBody;
    private GameManager gameManager;
    private UIManager uiManager;
    private new AudioSource audio;
    private UnityEngine.AI.NavMeshAgent agent;

    /// <summary>
    /// Example: at score 0 the radius is 1 for the player and 0.5 for a CPU; from score 2 up it is
    /// capped at 3 and 1.5.
    /// </summary>
    private float aggroRadius
    {
        get
        {
            float radiusScale = Controllable ? 1f : 0.5f;
            return Mathf.Clamp(score + 1, 1, 3) * radiusScale;
        }
    }

    private void Start ()
    {
        soundManager = GameObject.Find("Sound Manager").GetComponent<SoundManager>();
        gameManager = GameObject.Find("Game Manager").GetComponent<GameManager>();
        uiManager = GameObject.Find("UI Manager").GetComponent<UIManager>();
        audio = GetComponent<AudioSource>();

        myRigidBody = GetComponent<Rigidbody>();
        startY = transform.position.y;
        animator = avatar.GetComponent<Animator>();

        FindNextWaypoint();

        if (!target)
            target = GameObject.Find("Player").transform;

        // A random repeat period staggers CPUs, so they do not all pick new waypoints on the same
        // step.
        float waypointTime = Random.Range(0.85f, 1.15f);
        InvokeRepeating("CheckForFollowers", 1f, 0.25f);
        InvokeRepeating("FindNextWaypoint", 2f, waypointTime);

        if (!Controllable)
        {
            agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
            agent.speed = Speed;

            // 25% chance to boost
            if (Random.Range(0, 4) == 0)
            {
                // The integer range gives a delay of 1 to 9 whole seconds.
                Invoke("Boost", Random.Range(1, 10));
            }
        }
        else
        {
            // The stored int maps directly onto ControlMethod, so the enum order must match the
            // values the options menu writes.
            Controls = (ControlMethod)PlayerPrefs.GetInt("ControlMethod");
        }   
    }

    public void SetTeamColour (Color colour)
    {
        TeamColour = colour;
        if (!Controllable && ring != null)
        {
            // Only CPUs tint a ring, drawn at half opacity in the team colour.
            ring.GetComponent<Renderer>().material.color = new Color(TeamColour.r, TeamColour.g, TeamColour.b, 0.5f);
        }
    }

    public void SetWoolColour (Color colour)
    {
        WoolColour = colour;
        avatar.GetComponent<AvatarCustomiser>().SetWoolColour(colour);
    }

    public void SetHeadColour(Color colour)
    {
        HeadAndLegsColour = colour;
        avatar.GetComponent<AvatarCustomiser>().SetHeadAndLegsColour(colour);
    }

    public void SetHat (Hat hat)
    {
        this.Hat = hat;
    }

    public void SetDecoration(Decoration deco)
    {
        this.Decoration = deco;
        avatar.GetComponent<AvatarCustomiser>().SetDecoration(this.Decoration);
    }

    private void FixedUpdate ()
    {
        if (gameManager.SecondsLeft <= 0)
        {
            animator.SetFloat("Speed", 0);
            myRigidBody.velocity = Vector3.zero;

            if (!Controllable)
            {
                agent.isStopped = true;
            }

            audio.Stop();
            return;
        }

        // Wear the boost off over time
        if (currentBoost > 1)
        {
            // Example: from a boostAmount of 2, losing 0.125 per second takes about eight seconds
            // to return to 1.
            currentBoost -= (Time.deltaTime * 0.125f);
        }

        // Clamping to exactly 1 makes the equality test below able to end the boost.
        if (currentBoost < 1)
            currentBoost = 1;

        // Finish Boosting
        if (boosted && currentBoost == 1)
        {
            FinishBoost();
        }

        if (Controllable)
        {
            HandleInput();
        }
        else
        {
            float dist = Vector3.Distance(transform.position, nextWaypoint);
            // A waypoint closer than 2 counts as reached, and one farther than 100 is treated as
            // stale, so both trigger a new choice.
            if (dist < 2 || dist > 100)
            {
                FindNextWaypoint();
            }

            SpeedModifier = Mathf.Lerp(SpeedModifier, 1f, Time.deltaTime * animBlendSpeed);
            CurrentSpeed = Speed * SpeedModifier;

            Vector3 destination = nextWaypoint;
            CurrentDirection = (destination - transform.position).normalized;
            agent.SetDestination(destination);
        }

        animator.SetFloat("Speed", SpeedModifier);

        if (!Controllable)
        {
            labelScore.text = score.ToString();
            labelScore.gameObject.SetActive(score > 0);
        }
        else
        {
            uiManager.UpdateScore(score);
        }
        // Called by every runner on every step, so the displayed place follows score changes from
        // any runner.
        uiManager.UpdatePlace();
    }

    public void Boost ()
    {
        // A second boost while one is active is ignored, so durations do not stack.
        if (boosted)
            return;

        boosted = true;
        currentBoost = boostAmount;
        GameObject particles = Instantiate(Resources.Load("Particles/ParticleBoost") as GameObject, particleBoostPos, Quaternion.identity, transform);
        particles.transform.parent = transform;
        particles.transform.localPosition = particleBoostPos;

        if (Controllable)
        {
            soundManager.PlayBoost();
        }
        else
        {
            // A CPU's speed comes from the agent, so the boost is applied there; the player's
            // speed uses currentBoost each step instead.
            agent.speed = Speed * currentBoost;
        }

        
    }

    public void FinishBoost ()
    {
        if (!Controllable)
        {
            agent.speed = Speed;
        }

        boosted = false;
        // Removes the boost particles through their ParticleRepeater; this expects the first
        // ParticleSystem among the children to be those particles.
        gameObject.GetComponentInChildren<ParticleSystem>().GetComponent<ParticleRepeater>().KillMe();
    }

    private void CheckForFollowers ()
    {
        if (gameManager.SecondsLeft <= 0)
            return;

        // Find nearby followers
        RaycastHit[] sphereCastHits = Physics.SphereCastAll(transform.position, aggroRadius, transform.right, aggroRadius);

        foreach (RaycastHit scHit in sphereCastHits)
        {
            if (scHit.transform.gameObject.tag == "Walker" || scHit.transform.gameObject.tag == "Follower")
            {
                // Found one!
                Follower follower = scHit.transform.gameObject.GetComponent<Follower>();
                // Ready gates capture; a follower that is not Ready is skipped.
                if (follower.Ready)
                {
                    if (follower.Master == null)
                    {
                        score++;
                        follower.SetMaster(gameObject, Controllable);
                        // Returning after a single capture limits each call to one follower, so
                        // gains come at most four per second.
                        return;
                    }
                    else if (follower.Master.GetComponent<Runner>().score < this.score && follower.Master != this.gameObject)
                    {
                        if (follower.Master.gameObject.name == "Player")
                        {
                            soundManager.PlayFollower(false);
                        }

                        follower.Master.GetComponent<Runner>().score--;
                        score++;
                        follower.SetMaster(gameObject, Controllable);
                        return;
                    }
                }
            }
        }
    }

    private void HandleInput ()
    {
        // A paused or finished game halts the player in place and silences the running sound.
        if (GameManager.Paused || gameManager.SecondsLeft <= 0)
        {
            SpeedModifier = 0;
            myRigidBody.velocity = Vector3.zero;
            audio.Stop();
            return;
        }

        if (!audio.isPlaying)
            audio.Play();
        
        Ray camRay = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit floorHit;

        Vector3 keysInput = new Vector3(Input.GetAxisRaw("Horizontal"), 0, Input.GetAxisRaw("Vertical"));
        keysInput.Normalize();

        if (Controls == ControlMethod.FOLLOW && Input.GetMouseButton(0))
        {
            // @HACK: Ignore environment layer
            int mask = ~LayerMask.GetMask(new string[] { "Environment" });

            if (Physics.Raycast(camRay, out floorHit, 1000, mask))
            {
                SpeedModifier = Mathf.Lerp(SpeedModifier, 1f, Time.deltaTime * animBlendSpeed);
                CurrentSpeed = Speed * SpeedModifier * currentBoost;

                Vector3 mousePoint = floorHit.point;
                CurrentDirection = (mousePoint - transform.position).normalized;

                myRigidBody.MovePosition(transform.position + CurrentDirection * CurrentSpeed * Time.deltaTime);
                // MovePosition can move the body vertically toward a raised hit point; pinning y
                // to startY keeps the player at its start height.
                transform.position = new Vector3(transform.position.x, startY, transform.position.z); // Keep the player on the ground

                transform.LookAt(new Vector3(mousePoint.x, transform.position.y, mousePoint.z));
            }
        }
        else
        {
            if (Controls == ControlMethod.KEYS && keysInput.normalized != Vector3.zero)
            {
                CurrentDirection = keysInput;
                SpeedModifier = Mathf.Lerp(SpeedModifier, 1f, Time.deltaTime * animBlendSpeed);
                CurrentSpeed = Speed * SpeedModifier * currentBoost;

                myRigidBody.MovePosition(transform.position + CurrentDirection * CurrentSpeed * Time.deltaTime);

                transform.rotation = Quaternion.LookRotation(CurrentDirection);
            }
            else if (Controls == ControlMethod.TOUCH && Input.touchCount > 0)
            {
                Touch theTouch = Input.touches[0];
                // The first frame of a touch only records the anchor; later frames steer by the
                // direction from that anchor, like a virtual joystick.
                if (theTouch.phase == TouchPhase.Began)
                {
                    touchDownPos = theTouch.position;
                    return;
                }

                Vector2 direction = (theTouch.position - touchDownPos).normalized;
                CurrentDirection = new Vector3(direction.x, 0f, direction.y);
                
                SpeedModifier = Mathf.Lerp(SpeedModifier, 1f, Time.deltaTime * animBlendSpeed);
                CurrentSpeed = Speed * SpeedModifier * currentBoost;
              
                myRigidBody.MovePosition(transform.position + CurrentDirection * CurrentSpeed * Time.deltaTime);
                            
                if (CurrentDirection != Vector3.zero)
                    transform.rotation = Quaternion.LookRotation(CurrentDirection);
            }
            else
            {
                // With no input the player eases to a stop at twice the normal blend rate.
                SpeedModifier = Mathf.Lerp(SpeedModifier, 0f, Time.deltaTime * (animBlendSpeed * 2f));
                myRigidBody.velocity = Vector3.zero;
                audio.Stop();  
            }
        }
    } // HandleInput();

    private void FindNextWaypoint ()
    {
        // Chase walkers
        List<GameObject> enemies = new List<GameObject>(GameObject.FindGameObjectsWithTag("Walker"));

        // Chase followers with less score
        List<GameObject> followers = new List<GameObject> (GameObject.FindGameObjectsWithTag("Follower"));
        foreach (GameObject go in followers)
        {
            Follower f = go.GetComponent<Follower>();
            // Only followers whose master has a lower Score are chased, which excludes the
            // runner's own followers, whose master has an equal score.
            if (f.Master != null && f.Master.GetComponent<Runner>().Score < Score)
            {
                enemies.Add(go);
            }
        }

        if (enemies.Count > 0)
        {
            enemies = enemies.OrderBy(x => Vector3.Distance(transform.position, x.transform.position)).ToList();
            nextWaypoint = enemies[0].transform.position;
            return;
        }

        List<GameObject> points = new List<GameObject>(GameObject.FindGameObjectsWithTag("Waypoint"));

        // Sort waypoints by distance
        points = points.OrderBy(x => Vector3.Distance(transform.position, x.transform.position)).ToList();
        // The third-nearest waypoint is taken instead of the nearest; this needs at least three
        // waypoints in the scene.
        nextWaypoint = points[2].transform.position;
    }

    public void OnDrawGizmos()
    {
        Gizmos.color = new Color(1f, 0f, 0f, 0.25f);
        Gizmos.DrawSphere(transform.position, aggroRadius);
    }

    /// <summary>
    /// Any non-null transform counts as visible; no raycast is made.
    /// </summary>
    public bool HasLineOfSight (Transform other)
    {
        if (other == null)
            return false;

        return true;
    }
}
/// <summary>
/// The numeric values are stored in PlayerPrefs under ControlMethod, so reordering the members
/// changes what saved settings mean.
/// </summary>
public enum ControlMethod
{
    // Make sure these match up with the options menu
    TOUCH,
    FOLLOW,
    KEYS
}
