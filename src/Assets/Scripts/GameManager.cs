/*
 * Runs one timed round: it places the player and the CPU runners on distinct spawn points, gives
 * them looks from saved choices or at random, and counts a 120-second clock down with a
 * self-rescheduling Tick. Every five seconds it tops up the walkers through a queue that a faster
 * repeating call drains one follower at a time. When time runs out, TimeUp sets the shared static
 * Paused flag, saves score statistics to PlayerPrefs and shows the result. Awake places runners
 * before Start looks up the managers and assigns colours.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Static, so Runner and other scripts read it without a reference; TimeUp sets it to true and
    /// Start clears it for each new round.
    /// </summary>
    public static bool Paused;
    public int MaxFollowers = 26;
    [SerializeField]
    private GameObject followerPrefab;
    public int SecondsLeft;

    private UIManager uiManager;
    public Shader AlphaShader;

    private UnlockManager unlockManager;
    /// <summary>
    /// Holds follower spawn positions between SpawnFollowers, which fills it, and HandleSpawnQueue,
    /// which empties it one entry per call.
    /// </summary>
    private Queue<Vector3> spawnQueue = new Queue<Vector3>();

    private void Awake ()
    {
        SpawnRunners();
    }

    private void Start()
    {
        unlockManager = GameObject.Find("Unlock Manager").GetComponent<UnlockManager>();
        uiManager = GameObject.Find("UI Manager").GetComponent<UIManager>();

        // Spawn our followers
        InvokeRepeating("SpawnFollowers", 1f, 5f);
        // At one spawn per 0.125 s, a full batch of 10 drains in 1.25 s, well before the next
        // SpawnFollowers call five seconds later.
        InvokeRepeating("HandleSpawnQueue", 1.1f, 0.125f);

        // Start the game
        SecondsLeft = 120;
        uiManager.SetTimeLeft(SecondsLeft);
        // Tick reschedules itself, so this single Invoke starts the whole countdown.
        Invoke("Tick", 1f);

        // Colours run after decorations; AssignModelColours must follow AssignTeamColours because
        // it can override the wool and head colours of CPUs.
        AssignDecorations();
        AssignTeamColours();
        AssignModelColours();

        // Make sure the game doesn't start paused
        Paused = false;
    }

    private void SpawnRunners ()
    {
        // Each chosen point is removed from this list, so no two runners share a point; there must
        // be at least as many points as runners.
        List<GameObject> SpawnPoints = new List<GameObject>(GameObject.FindGameObjectsWithTag("SpawnPointPlayer"));

        // Spawn the player
        GameObject point = SpawnPoints[Random.Range(0, SpawnPoints.Count - 1)];
        GameObject.Find("Player").transform.position = point.transform.position;
        SpawnPoints.Remove(point);

        List<GameObject> Runners = new List<GameObject>(GameObject.FindGameObjectsWithTag("Runner"));
        // The player was already placed above, so it is taken out of the CPU loop.
        Runners.Remove(GameObject.Find("Player"));

        // Spawn the CPUs
        foreach (GameObject go in Runners)
        {
            point = SpawnPoints[Random.Range(0, SpawnPoints.Count - 1)];
            go.transform.position = point.transform.position;
            SpawnPoints.Remove(point);
        }
    }

    private void AssignTeamColours()
    {
        List<Color> teamColours = new List<Color>(unlockManager.TeamColours);
        List<Color> woolColours = new List<Color>(unlockManager.WoolColours);
        List<Color> headAndFeetColours = new List<Color>(unlockManager.HeadAndFeetColours);
        Color myColour = teamColours[PlayerPrefs.GetInt("Team Colour")];
        Color myWoolColour = woolColours[PlayerPrefs.GetInt("Wool Colour")];
        Color myHeadColour = headAndFeetColours[PlayerPrefs.GetInt("Head Colour")];
        Runner myRunner = GameObject.Find("Player").GetComponent<Runner>();
        myRunner.SetTeamColour(myColour);
        myRunner.SetWoolColour(myWoolColour);
        myRunner.SetHeadColour(myHeadColour);

        // Taking the player's colour out of the pool, and each CPU's after it is given, keeps
        // every team colour unique; the pool must hold at least one colour per runner.
        teamColours.Remove(myColour);

        // Assign CPU colours
        GameObject[] runners = GameObject.FindGameObjectsWithTag("Runner");
        foreach (GameObject go in runners)
        {
            if (go.name != "Player")
            {
                Color cpuColour = teamColours[Random.Range(0, teamColours.Count - 1)];
                go.GetComponent<Runner>().SetTeamColour(cpuColour);
                teamColours.Remove(cpuColour);
            }
        }
    }

    private void AssignModelColours()
    {
        GameObject[] runners = GameObject.FindGameObjectsWithTag("Runner");

        // Assign CPU colours
        foreach (GameObject go in runners)
        {
            // Each CPU has about a one-in-four chance of new wool and head colours; the rest keep
            // the defaults.
            if (go.name != "Player" && Random.Range(0f, 1f) >= 0.75f)
            {
                // The integer Random.Range excludes its upper bound, so Length covers every entry.
                Color cpuWoolColour = unlockManager.WoolColours[Random.Range(0, unlockManager.WoolColours.Length)];
                Color cpuHeadColour = unlockManager.HeadAndFeetColours[Random.Range(0, unlockManager.HeadAndFeetColours.Length)];
                go.GetComponent<Runner>().SetWoolColour(cpuWoolColour);
                go.GetComponent<Runner>().SetHeadColour(cpuHeadColour);
            }
        }
    }

    private void AssignHats ()
    {
        Hat myHat = (Hat)PlayerPrefs.GetInt("Hat");
        GameObject.Find("Player").GetComponent<Runner>().SetHat(myHat);

        // Assign CPU hats
        GameObject[] runners = GameObject.FindGameObjectsWithTag("Runner");
        foreach (GameObject go in runners)
        {
            if (go.name != "Player" && Random.Range(0f, 1f) >= 0.75f)
            {
                // The integer range 1 to 14 yields values 1 through 13.
                Hat randomHat = (Hat)Random.Range(1, 14);
                go.GetComponent<Runner>().SetHat(randomHat);
            }
        }
    }

    private void AssignDecorations()
    {
        Decoration myDecoration = (Decoration)PlayerPrefs.GetInt("Hat");
        GameObject.Find("Player").GetComponent<Runner>().SetDecoration(myDecoration);

        // Assign CPU decorations
        GameObject[] runners = GameObject.FindGameObjectsWithTag("Runner");
        foreach (GameObject go in runners)
        {
            if (go.name != "Player" && Random.Range(0f, 1f) >= 0.75f)
            {
                // Yields decorations 1 through 10; a CPU that fails the roll keeps its default.
                Decoration randomDecoration = (Decoration)Random.Range(1, 11);
                go.GetComponent<Runner>().SetDecoration(randomDecoration);
            }
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Q))
        {
            TimeUp();
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ToggleMenu();
        }
    }

    /// <summary>
    /// Example: starting from 120, the 120th call brings SecondsLeft to 0, stops rescheduling and
    /// ends the round; the label is still refreshed afterwards so it shows 0.
    /// </summary>
    private void Tick ()
    {
        SecondsLeft--;

        if (SecondsLeft > 0)
        {
            Invoke("Tick", 1f);
        }
        else
        {
            TimeUp();
            Debug.Log("GAME OVER");
        }

        uiManager.SetTimeLeft(SecondsLeft);
    }

    public void SpawnFollowers()
    {
        // Once the clock reaches zero, no more followers are queued.
        if (SecondsLeft <= 0)
            return;

        // Only Walker-tagged objects are counted, so followers that already have a master leave
        // room for new walkers.
        int numFollowers = GameObject.FindGameObjectsWithTag("Walker").Length;

        List<GameObject> SpawnPoints = new List<GameObject>(GameObject.FindGameObjectsWithTag("SpawnPointFollower"));

        if (numFollowers < MaxFollowers)
        {
            // Example: with MaxFollowers 26 and 20 walkers, six positions are queued; with none,
            // the break at ten caps the batch.
            for (int i = 0; i < MaxFollowers - numFollowers; i++)
            {
                if (i == 10)
                    break;

                GameObject point = SpawnPoints[Random.Range(0, SpawnPoints.Count - 1)];
                Vector3 position = point.transform.position;
                SpawnPoints.Remove(point);

                spawnQueue.Enqueue(position);
            }
        }

    }

    private void HandleSpawnQueue()
    {
        if (spawnQueue.Count == 0)
            return;

        Vector3 position = spawnQueue.Dequeue();

        Instantiate(followerPrefab, position, Quaternion.identity);
    }

    /// <summary>
    /// Public, so it can also be reached from the Q key in Update.
    /// </summary>
    public void TimeUp ()
    {
        Paused = true;

        // Store score
        float playerScore = GameObject.Find("Player").GetComponent<Runner>().score;
        float bestScore = PlayerPrefs.GetFloat("BestScore");
        if (playerScore > bestScore)
        {
            bestScore = playerScore;
            PlayerPrefs.SetFloat("BestScore", playerScore);
        }

        int totalGames = PlayerPrefs.GetInt("TotalGames");
        totalGames++;
        PlayerPrefs.SetInt("TotalGames", totalGames);

        float totalScore = PlayerPrefs.GetFloat("TotalScore");
        totalScore += playerScore;
        PlayerPrefs.SetFloat("TotalScore", totalScore);

        // Example: a total of 30 over 4 games gives 7.5, floored to 7.
        float averageScore = Mathf.Floor(totalScore / totalGames);

        int rank = CalculatePlace();

        // Spin the wheel?
        if (rank == 1)
        {
            // Only a first place earns the flag; any other place clears it.
            PlayerPrefs.SetInt("CanSpin", 1);
        }
        else
        {
            PlayerPrefs.SetInt("CanSpin", 0);
        }

        uiManager.ShowGameOver(playerScore, bestScore, averageScore, rank);
    }

    /// <summary>
    /// Ranks by the Score property, so a CPU at zero counts as 1 and ranks above a player still at
    /// zero; for equal scores, Reverse places later runners first. Returns 999 if the player is not
    /// among the runners.
    /// </summary>
    public int CalculatePlace ()
    {
        List<GameObject> runners = new List<GameObject>(GameObject.FindGameObjectsWithTag("Runner"));

        // Order them by score in decending order 
        runners = runners.OrderBy(x => x.GetComponent<Runner>().Score).ToList();
        runners.Reverse();

        int place = 999;

        for (int i = 0; i < runners.Count; i++)
        {
            if (runners[i] == GameObject.Find("Player"))
            {
                place = i + 1;
            }
        }

        return place;
    }

    public void ToggleMenu ()
    {
        // Don't open unless the game has finished
        if (SecondsLeft <= 0)
            return;

        if (!Paused)
        {
            Paused = true;
            uiManager.ShowMenu();
        }
        else
        {
            HideMenu();
        }
    }

    public void HideMenu ()
    {
        Paused = false;
        uiManager.ShowGameUI();
    }

    public void Boost ()
    {
        // A boost costs five gems; with fewer, nothing happens and no gems are taken.
        int gems = PlayerPrefs.GetInt("Gems");
        if (gems >= 5)
        {
            GameObject.Find("Player").GetComponent<Runner>().Boost();
            uiManager.HideBoost();
            PlayerPrefs.SetInt("Gems", gems - 5);
        }
    }
}
