/*
 * Tracks whether the burger collider and the characters with Identifier 1 and 2 are inside this
 * trigger, setting a flag on entry and clearing it on exit. The steal is checked only in
 * OnTriggerEnter, so whichever of the three arrives last completes it: this hides the burger's
 * TrackObject and calls ScoreTracker.OnBurgerStolen.
 */
using UnityEngine;

public class BurgerTrigger : MonoBehaviour
{
    [SerializeField] protected Collider burgerCollider;
    
    private bool hasPlayer1;
    private bool hasPlayer2;
    private bool hasBurger;

    protected void OnEnable()
    {
        Character[] chars = FindObjectsOfType<Character>();
        hasPlayer1 = false;
        // With exactly one Character in the scene, player 2 counts as present from the start, so
        // player 1 and the burger alone are enough.
        hasPlayer2 = chars.Length == 1;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other == burgerCollider)
        {
            hasBurger = true;
        }
        else
        {
            Character character = other.GetComponentInParent<Character>();
            if (character != null)
            {
                if (character.Identifier == 1)
                {
                    hasPlayer1 = true;
                }
                else if (character.Identifier == 2)
                {
                    hasPlayer2 = true;
                }
            }
        }

        if (hasPlayer1 && hasPlayer2 && hasBurger)
        {
            // The whole TrackObject above the burger collider is deactivated, not only the
            // collider.
            burgerCollider.GetComponentInParent<TrackObject>().gameObject.SetActive(false);
            ScoreTracker.Instance.OnBurgerStolen();
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other == burgerCollider)
        {
            hasBurger = false;
        }
        Character character = other.GetComponentInParent<Character>();
        if (character != null)
        {
            if (character.Identifier == 1)
            {
                hasPlayer1 = false;
            }
            else if (character.Identifier == 2)
            {
                hasPlayer2 = false;
            }
        }
    }
}
