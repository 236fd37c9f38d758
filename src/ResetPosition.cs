using UnityEngine;

public class ResetPosition : MonoBehaviour
{
    private BriraroAiBody parentsBody;

    // Use this for initialization
    private void Start()
    {
        parentsBody = transform.parent.GetComponent<BriraroAiBody>();
    }

    // LateUpdate is called once per frame
    private void LateUpdate()
    {
        // Keeps the object pinned to its parent except while the parent body is being killed.
        if (!(parentsBody.beingKilled))
        {
            transform.localPosition = new Vector3(0, 0, 0);
        }
    }
}
