/*
 * Keeps the camera at a fixed offset from the object named "Player" on the horizontal plane,
 * smoothing its movement each physics step.
 */
using UnityEngine;

public class FollowPlayer : MonoBehaviour
{
    [SerializeField] private Vector3 offSet;
    [SerializeField] private float smoothTime = 0.3f;

    private Transform player;
    private float startCamSize;
    private float camSize;

    Vector3 velocity = Vector3.zero;

    void Start()
    {
        player = GameObject.Find("Player").transform;

        // The camera keeps its own height and takes the player's x and z, plus the offset.
        transform.position = new Vector3(player.position.x, transform.position.y, player.position.z) + offSet;

        // The camera aims only at Start, so its angle stays fixed afterwards.
        transform.LookAt(player);
    }

    void FixedUpdate()
    {
        Vector3 finalPosition = new Vector3(player.position.x, transform.position.y, player.position.z) + offSet;

        // velocity is kept across calls because SmoothDamp updates it through the ref argument.
        transform.position = Vector3.SmoothDamp(transform.position, finalPosition, ref velocity, smoothTime);
    }
}
