/*
 * Pins a marker showing a Runner's score to the screen edge in the target's direction while the
 * target is off screen. Each frame it projects the target into screen pixels, decides whether the
 * marker is visible, then clamps the point inside a margin of one twentieth of the screen.
 */
using UnityEngine;
using TMPro;

public class Indicator : MonoBehaviour
{
    [SerializeField] private Transform target;

    [SerializeField] private GameObject container;
    [SerializeField] private UnityEngine.UI.Image colourCircle;
    [SerializeField] private TextMeshProUGUI labelScore;

    private Runner runner;
    private Transform player;

    private float maxDistance;

    // Start is called before the first frame update
    void Start()
    {
        maxDistance = Screen.height;
        runner = target.gameObject.GetComponent<Runner>();
        player = GameObject.Find("Player").transform;
        // The 0.1 s delay means the Start methods of objects loaded with the scene have already
        // run before TeamColour is read.
        Invoke("SetColour", 0.1f);
    }

    void SetColour()
    {
        colourCircle.color = runner.TeamColour;
    }

    // Update is called once per frame
    void Update()
    {
        labelScore.text = runner.score.ToString();
        Vector3 targetScreenPosition = Camera.main.WorldToScreenPoint(target.position);
        // The centre point has z 0, so the target's depth in front of the camera also adds to this
        // distance.
        float distance = Vector3.Distance(targetScreenPosition,
      new Vector3(Screen.width / 2, Screen.height / 2));

        // The marker shows only when the target is off screen, nearer than Screen.height to the
        // centre, and the runner has scored.
        container.SetActive(!IsOnScreen(targetScreenPosition) && distance < maxDistance && runner.score > 0);
        // On a 1920x1080 screen the margins are 96 and 54 pixels.
        float iconXMin = Screen.width / 20;
        float iconXMax = Screen.width / 20;
        float iconYMin = Screen.height / 20;
        float iconYMax = Screen.height / 20;
        if (targetScreenPosition.z < 0)
        {
            // For a point behind the camera (negative z), negating makes z positive and inverts x
            // and y before the clamping below.
            targetScreenPosition *= -1;
        }
        if (targetScreenPosition.x < 0)
        {
            targetScreenPosition = new Vector3(iconXMin, targetScreenPosition.y, targetScreenPosition.z);
        }
        if (targetScreenPosition.x > Screen.width)
        {
            targetScreenPosition = new Vector3(Screen.width - iconXMax, targetScreenPosition.y, targetScreenPosition.z);
        }
        if (targetScreenPosition.y < 0)
        {
            targetScreenPosition = new Vector3(targetScreenPosition.x, iconYMin, targetScreenPosition.z);
        }
        if (targetScreenPosition.y > Screen.height)
        {
            targetScreenPosition = new Vector3(targetScreenPosition.x, Screen.height - iconYMax, targetScreenPosition.z);
        }


        transform.position = targetScreenPosition;
    }


    private bool IsOnScreen(Vector3 input)
    {
        return
                input.x <= Screen.width
            && input.x >= 0
            && input.y <= Screen.height
            && input.y >= 0;
    }
}
