/*
 * Measures the distance from this object to the chosen subject every frame and passes it to
 * UpdateCamDistance.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class KeepObjectInFocus : MonoBehaviour
{
    public GameObject subjectToStayInFocus;

    private PostProcessProfile ppProfile;
    private PostProcessVolume volume;
    private PostProcessLayer layer;

    public void Update()
    {
        UpdateCamDistance(Vector3.Distance(subjectToStayInFocus.transform.position, transform.position));
    }

    public void UpdateCamDistance(float distance)
    {
        // At present it only prints the distance to the console.
        print(distance);
    }
}
