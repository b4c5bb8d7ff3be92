/*
 * Drives a crowd character that wanders between waypoints on a NavMesh until SetMaster assigns a
 * master. It then chases that master at the master's speed. FixedUpdate works out the wanted
 * destination, speed and animation each physics step. A separate repeating call pushes that
 * destination to the NavMeshAgent every 0.125 s. Everything halts once the game manager's
 * remaining seconds reach zero. Capture is refused until a short random delay after Awake has set
 * Ready.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

public class Follower : MonoBehaviour
{
    [SerializeField] private float walkSpeed = 0.75f;
    [SerializeField] private float runSpeed = 2;

    [SerializeField] GameObject avatar;
    [SerializeField] GameObject exclamation;

    public GameObject Master;

    private float startY;
    private Animator animator;
    private Vector3 nextWaypoint;

    public bool Ready;

    GameManager gameManager;

    float desiredDistance;

    private NavMeshAgent agent;

    private Vector3 myDestination;

    private AudioSource audioSource;

    private void Awake()
    {
        gameManager = GameObject.Find("Game Manager").GetComponent<GameManager>();
        audioSource = GetComponent<AudioSource>();

        startY = transform.position.y;

        animator = avatar.GetComponent<Animator>();

        // Picks an initial waypoint so FixedUpdate has a target before any master is set.
        FindNextWaypoint();

        exclamation.SetActive(false);

        // Until ReadyUp runs 0.5 to 0.825 s later, SetMaster returns without doing anything.
        Invoke("ReadyUp", Random.Range(0.5f, 0.825f));
    }

    private void Start()
    {
        agent = GetComponent<NavMeshAgent>();

        agent.speed = walkSpeed;

        float scale = Random.Range(0.75f, 0.85f);
        avatar.transform.localScale = new Vector3(scale, scale, scale);

        // Destination updates are throttled to 8 per second, starting 0.25 s in, and use the value
        // FixedUpdate last stored in myDestination.
        InvokeRepeating("UpdateDestination", 0.25f, 0.125f);
    }

    void UpdateDestination()
    {
        if(!agent.isStopped)
        {
            agent.SetDestination(myDestination);
        }
    }

    private void FixedUpdate()
    {
        // When time runs out the walk animation is zeroed and the agent stopped, provided the
        // agent is enabled.
        if(gameManager.SecondsLeft <= 0)
        {
            animator.SetFloat("Speed", 0);

            if(agent.enabled) //make sure that NavMeshAgent component is enabled
            {
                agent.isStopped = true;
            }

            return;
        }

        Vector3 direction = Vector3.zero;
        int doMove = 0;
        float speedToUse = 0f;

        Vector3 lookAtPos = Vector3.zero;

        if (Master != null)
        {
            agent.isStopped = false;

            var distanceToMaster = Vector3.Distance(transform.position, Master.transform.position);

            Vector3 newDestination = Master.transform.position;

            lookAtPos = Master.transform.position;

            // Within 2 units of the master the agent stops, though the destination keeps being
            // updated.
            if (distanceToMaster < 2f)
            {
                agent.isStopped = true;
            }

            speedToUse = Master.GetComponent<Runner>().Speed;

            // Falling behind doubles the speed; for example, a master speed of 2 at a distance of
            // 6 gives 4.
            if(distanceToMaster > 5f)
            {
                speedToUse *= 2;
            }

            agent.speed = speedToUse;

            float speedModifier = Master.GetComponent<Runner>().SpeedModifier;

            // A nearly idle master would freeze the walk animation, so while still over 1.5 units
            // away the follower animates at full rate.
            if(speedModifier < 0.1f && distanceToMaster > 1.5f)
            {
                speedModifier = 1;
            }

            animator.SetFloat("Speed", speedModifier);
            transform.LookAt(new Vector3(lookAtPos.x, transform.position.y, lookAtPos.z));

            myDestination = newDestination;
        }
        else
        {
            float distance = Vector3.Distance(transform.position, nextWaypoint);

            // A new waypoint is chosen when this one is within 5 units, or when it is over 50
            // units away, which is treated as being stuck.
            if(distance < 5 || distance > 50) //distance > 50 = stuck
            {
                FindNextWaypoint();
            }

            direction = (nextWaypoint - transform.position).normalized;
            lookAtPos = nextWaypoint;

            speedToUse = walkSpeed;

            animator.SetFloat("Speed", 0.2f);

            myDestination = nextWaypoint;

        }

        if(doMove != 0)
        {
            GetComponent<Rigidbody>().MovePosition(transform.position + direction * speedToUse * Time.deltaTime);
            transform.position = new Vector3(transform.position.x, startY, transform.position.z);
        }
    }

    void ReadyUp()
    {
        Ready = true;
    }

    public void SetMaster(GameObject master, bool playAudio)
    {
        // Calls made before Ready is set are dropped, so a master is not assigned yet.
        if(!Ready)
        {
            return;
        }

        Master = master;

        Runner masterRunner = master.GetComponent<Runner>();

        // Copies the master's wool colour, head-and-legs colour and decoration onto this avatar.
        avatar.GetComponent<AvatarCustomiser>().SetWoolColour(masterRunner.WoolColour);
        avatar.GetComponent<AvatarCustomiser>().SetHeadAndLegsColour(masterRunner.HeadAndLegsColour);
        avatar.GetComponent<AvatarCustomiser>().SetDecoration(masterRunner.Decoration);

        exclamation.GetComponent<Renderer>().material.color = masterRunner.TeamColour;

        ShowExclamation();

        // Retagging marks the character as captured.
        gameObject.tag = "Follower";

        desiredDistance = Vector3.Distance(transform.position, master.transform.position) / 4f;

        if(playAudio)
        {
            // A random pitch between 1 and 1.5 varies the capture sound.
            audioSource.pitch = Random.Range(1f, 1.5f);
            audioSource.Play();
        }
    }

    void ShowExclamation()
    {
        // Cancelling the pending hide first keeps the mark up for a full second after the latest
        // capture.
        CancelInvoke("HideExclamation");
        exclamation.SetActive(true);

        Invoke("HideExclamation", 1f);
    }

    void HideExclamation()
    {
        exclamation.SetActive(false);
    }

    void FindNextWaypoint()
    {
        List<GameObject> waypoints = new List<GameObject>(GameObject.FindGameObjectsWithTag("Waypoint"));

        waypoints = waypoints.OrderBy(x => Vector3.Distance(transform.position, x.transform.position)).ToList();

        // Takes the third-nearest "Waypoint" object, skipping the two closest. At least three such
        // objects must exist, or the index throws.
        nextWaypoint = waypoints[2].transform.position;
    }
}
