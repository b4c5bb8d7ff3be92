/*
 * Opens with the main camera zoomed out to outFOV and eases it back to its configured field of
 * view over the following frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FOVZoom : MonoBehaviour
{
    [SerializeField] private float outFOV = 90;
    [SerializeField] private float rate = 1;

    float startFOV;

    // Start is called before the first frame update
    void Start()
    {
        // The FOV from the scene is saved as the end value before it is overwritten.
        startFOV = Camera.main.fieldOfView;

        Camera.main.fieldOfView = outFOV;

        StartCoroutine(ZoomIn());
    }

    IEnumerator ZoomIn()
    {
        float epsilon = 0.1f;

        // Lerp only approaches the target, so the loop stops 0.1 short and the last line snaps. If
        // outFOV is not above startFOV, the loop is skipped and the view snaps at once.
        while (Camera.main.fieldOfView > startFOV + epsilon)
        {
            // For example, going from 90 toward 60 at rate 1 with deltaTime 0.02 gives 90 - 30 ×
            // 0.02 = 89.4.
            Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, startFOV, Time.deltaTime * rate);

            yield return null;
        }

        Camera.main.fieldOfView = startFOV;
    }

}
