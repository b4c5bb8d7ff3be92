/*
 * Hides a colour button's lock image when UnlockManager reports that this button's colour index is
 * unlocked for its type: team, wool or head.
 */
using UnityEngine;

public class ColourButton : MonoBehaviour
{
    [SerializeField] private int myNumber;
    [SerializeField] private GameObject imageLock;
    [SerializeField] private ColourType type;

    // Start is called before the first frame update
    void Start()
    {
        SetUp();
    }

    /// <summary>
    /// This only ever hides the lock, so a lock that is already hidden stays hidden, and a type
    /// outside the three cases leaves isUnlocked false.
    /// </summary>
    public void SetUp()
    {
        bool isUnlocked = false;

        switch (type)
        {
            case ColourType.Team:
                isUnlocked = UnlockManager.IsTeamColourUnlocked(myNumber);
                break;

            case ColourType.Wool:
                isUnlocked = UnlockManager.IsWoolColourUnlocked(myNumber);
                break;

            case ColourType.Head:
                isUnlocked = UnlockManager.IsHeadColourUnlocked(myNumber);
                break;
        }

        if (isUnlocked)
        {
            imageLock.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
