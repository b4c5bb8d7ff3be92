/*
 * Each frame casts a ray from this object to the target and tells every see-through obstacle along
 * it to go transparent. Obstacles tagged "SeeThrough" are handled directly, while
 * "SeeThroughChild" hits are routed to their parent's AutoTransparent. Calling BeTransparent every
 * frame keeps the obstacle faded until it no longer blocks the line.
 */
using UnityEngine;

public class ClearSight : MonoBehaviour
{
    public Transform target;

    // Update is called once per frame
    void Update()
    {
        float distanceToTarget = Vector3.Distance(transform.position, target.position);

        Vector3 rayStart = transform.position;
        Vector3 rayDirection = target.position - transform.position;

        RaycastHit[] hits;

        // The ray length is capped at the target distance, so objects behind the target are
        // ignored.
        hits = Physics.RaycastAll(rayStart, rayDirection.normalized, distanceToTarget);

        foreach (RaycastHit hit in hits)
        {
            if (hit.transform.gameObject.tag == "SeeThrough")
            {
                Renderer R = hit.collider.GetComponent<Renderer>();
                if (R == null)
                    continue;

                AutoTransparent AT = R.GetComponent<AutoTransparent>();
                if (AT != null)
                {
                    AT.BeTransparent();
                }
            }
            else if(hit.transform.gameObject.tag == "SeeThroughChild")
            {
                // Child parts forward to the parent's renderer, because the parent owns the
                // AutoTransparent component.
                Renderer R = hit.collider.transform.parent.gameObject.GetComponent<Renderer>();

                if (R == null)
                    continue;

                AutoTransparent AT = R.GetComponent<AutoTransparent>();

                if (AT != null)
                {
                    AT.BeTransparent();
                }
            }
            
        }
    }
}
