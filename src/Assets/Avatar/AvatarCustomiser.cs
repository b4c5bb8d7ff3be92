/*
 * Recolours and decorates an avatar model. Wool colour goes on the first child of the avatar and
 * on a "Wool"-tagged head decoration. Head-and-legs colour goes on every child tagged
 * "HeadAndLegs". Decorations are loaded from Resources by a name built from the enum value and
 * parented to the head transform, then recoloured with the stored wool colour.
 */
using UnityEngine;

public class AvatarCustomiser : MonoBehaviour
{
    [SerializeField] GameObject body;
    [SerializeField] Transform head;

    Material myMaterial;

    Color teamColour;
    bool teamColourSet;

    Hat myHat;

    Color woolColour;

    private void Awake()
    {
        // Caches the first material of the body renderer at Awake.
        myMaterial = body.GetComponent<Renderer>().materials[0];
    }

    private void Update()
    {
    }

    public void SetTeamColour(Color colour)
    {
        teamColour = colour;

        teamColourSet = true;
    }

    public void SetWoolColour(Color colour)
    {
        woolColour = colour;

        // Assumes the avatar's first child is the wool mesh and has a Renderer.
        transform.GetChild(0).GetComponent<Renderer>().material.color = colour;

        // Only a head child tagged "Wool" takes the wool colour; other decorations keep their own
        // colours.
        if (head.childCount > 0 && head.GetChild(0).tag == "Wool")
        {
            head.GetChild(0).GetComponent<Renderer>().material.color = colour;
        }
    }

    /// <summary>
    /// Reapplies the last stored wool colour, so a decoration spawned after SetWoolColour still
    /// matches.
    /// </summary>
    public void RefreshDecorationColour()
    {
        Color colour = woolColour;

        if (head.childCount > 0 && head.GetChild(0).tag == "Wool")
        {
            head.GetChild(0).GetComponent<Renderer>().material.color = colour;
        }
    }

    public void SetHeadAndLegsColour(Color colour)
    {
        // Checks every direct child, so any number of tagged parts are recoloured.
        for(int i = 0; i < transform.childCount; i++)
        {
            if(transform.GetChild(i).tag == "HeadAndLegs")
            {
                transform.GetChild(i).GetComponent<Renderer>().material.color = colour;
            }
        }
    }

    public void SetHat(Hat hat)
    {
    }

    public void SetDecoration(Decoration deco)
    {
        // DestroyImmediate removes the old decoration at once, so the GetChild(0) call in
        // RefreshDecorationColour finds the new one rather than an object still awaiting a
        // deferred Destroy.
        if(head.childCount > 0)
        {
            DestroyImmediate(head.GetChild(0).gameObject);
        }

        if(deco == Decoration.NONE)
        {
            return;
        }

        // The prefab path comes from GetDecorationPrefabName. The new object is parented to the
        // head and its local position and rotation are zeroed so it sits at the head's origin.
        GameObject decoration = Instantiate(Resources.Load(GetDecorationPrefabName(deco)) as GameObject, head.position, Quaternion.Euler(Vector3.zero), head);
        decoration.transform.parent = head;
        decoration.transform.localPosition = Vector3.zero;
        decoration.transform.localEulerAngles = Vector3.zero;

        RefreshDecorationColour();
    }

    public static string GetHatPrefabName(Hat hat)
    {
        return "Hats/hat_" + hat.ToString().ToLower();
    }

    public static string GetDecorationPrefabName(Decoration deco)
    {
        // Builds a Resources path from the lower-cased enum name under "Decorations/deco_".
        return "Decorations/deco_" + deco.ToString().ToLower();
    }
}
