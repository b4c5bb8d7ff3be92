/*
 * Drains an Image's fill from 1 to 0 over timeToActivate seconds; after that, it sends
 * notifyMethod to notifyObject on every later frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class RadialCountdown : MonoBehaviour
{

    [SerializeField]
    float timeToActivate = 1.0f;

    [SerializeField] private GameObject notifyObject;
    [SerializeField] private string notifyMethod;

    float time;

    void Start()
    {

    }

    void Update()
    {
        time += Time.deltaTime;

        if (time <= timeToActivate)
        {
            // At time 0.25 out of 1.0, the fill is 0.75.
            float normalisedValue = time / timeToActivate;
            GetComponent<Image>().fillAmount = 1 - normalisedValue;
        }
        else
        {
            notifyObject.SendMessage(notifyMethod);
        }
    }
}
