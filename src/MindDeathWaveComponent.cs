using UnityEngine;

/// <summary>
/// Per-hand state of the mind death wave, kept on each controller and driven by
/// MindDeathWaveSystem: the hand, its current and previous target, the charge, the uses and the
/// band drawn from the hand to the target.
/// </summary>
public class MindDeathWaveComponent : MonoBehaviour
{
    public VrHandController handController;

    public BriraroAiController currEnemyTarget;

    public BriraroAiController lastEnemyTarget;

    public FogOverrider currEnemyFogOverrider;

    public FogOverrider lastEnemyFogOverrider;

    public float deathWaveCounter;

    public int deathWaveUses;

    public bool deathWaveActivated;

    public bool gripReleased = true;

    public bool triggerReleased = true;

    public bool renderDeathWaveBand = true;

    public LineRenderer deathWaveRenderer;

    public BezierCurve deathwaveCurve = new BezierCurve();

    private void Awake()
    {
        if (handController == null)
        {
            handController = GetComponent<VrHandController>();
        }
        if (deathWaveRenderer == null)
        {
            deathWaveRenderer = GetComponent<LineRenderer>();
            if (deathWaveRenderer == null)
            {
                deathWaveRenderer = gameObject.AddComponent<LineRenderer>();
            }
            deathWaveRenderer.enabled = false;
        }
    }
}
