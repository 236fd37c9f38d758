/*
 * Feeds an Animator from the parent PlayerController. Each frame it smooths the flattened world
 * move direction and the flattened facing direction, then passes their signed angle and the
 * controller's speed as AimMoveAngle and Speed. Start disables the whole object in every level
 * except the one named in the check.
 */
using UnityEngine;

public class PlayerAnimationController : MonoBehaviour
{
    public Transform weapon;
    private PlayerController controller;
    private Animator animator;
    private Vector3 smoothAgentVelocity;
    private Vector3 smoothAimDirection;

    void Start()
    {
        controller = transform.parent.GetComponent<PlayerController>();
        animator = GetComponent<Animator>();

        if (Application.loadedLevelName != "LevelTest#77 HackerRoom")
        {
            gameObject.SetActive(false);
        }
    }

    void Update()
    {
        Vector3 moveDirection = controller.transform.TransformDirection(controller.velocity);
        moveDirection.y = 0f;
        moveDirection.Normalize();
        // Exponential smoothing: each frame keeps 75% of the old vector and adds 25% of the new
        // unit direction, so a sudden turn settles over a few frames.
        smoothAgentVelocity *= 0.75f;
        smoothAgentVelocity += moveDirection * 0.25f;

        Vector3 aimDirection = transform.forward;
        aimDirection.y = 0f;
        aimDirection.Normalize();
        smoothAimDirection *= 0.75f;
        smoothAimDirection += aimDirection * 0.25f;

        // Angle is 0 to 180, and the sign of the cross product's y picks the side: moving along +z
        // while facing +x gives cross y = +1, so +90.
        float aimMoveAngle = Vector3.Angle(smoothAgentVelocity, smoothAimDirection) * Mathf.Sign(Vector3.Cross(smoothAgentVelocity, smoothAimDirection).y);
        animator.SetFloat("AimMoveAngle", aimMoveAngle);
        animator.SetFloat("Speed", controller.velocity.magnitude);
    }

    void OnAnimatorIK(int layerIndex)
    {
    }

    void OnFootstep()
    {
    }
}
