using UnityEngine;

/// <summary>
/// A custom head model worn by an enemy. Its colliders carry no BriraroAiBodyPart, so hits on
/// them are sent to the body part whose CustomHead is this head.
/// </summary>
public class CustomEnemyHead : MonoBehaviour
{
    private BriraroAiBodyPart headBodyPart;

    /// <summary>
    /// Returns the body part behind a collider of a custom head, or null when the object is not
    /// part of one.
    /// </summary>
    public static BriraroAiBodyPart GetBodyPartFromCustomHeadCollider(GameObject colliderObject)
    {
        if (colliderObject == null)
        {
            return null;
        }
        CustomEnemyHead head = colliderObject.GetComponentInParent<CustomEnemyHead>();
        if (head == null)
        {
            return null;
        }
        return head.GetBodyPart();
    }

    private BriraroAiBodyPart GetBodyPart()
    {
        if (headBodyPart == null)
        {
            headBodyPart = FindOwner(GetComponentInParent<BriraroAiBody>());
        }
        if (headBodyPart == null)
        {
            BriraroAiBodyPart[] allParts = FindObjectsOfType<BriraroAiBodyPart>();
            for (int i = 0; i < allParts.Length && headBodyPart == null; i++)
            {
                if (allParts[i].CustomHead == this)
                {
                    headBodyPart = allParts[i];
                }
            }
        }
        return headBodyPart;
    }

    private BriraroAiBodyPart FindOwner(BriraroAiBody body)
    {
        if (body == null)
        {
            return null;
        }
        BriraroAiBodyPart[] parts = body.GetComponentsInChildren<BriraroAiBodyPart>();
        for (int i = 0; i < parts.Length; i++)
        {
            if (parts[i].CustomHead == this)
            {
                return parts[i];
            }
        }
        return null;
    }
}
