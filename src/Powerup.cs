using UnityEngine;

/// <summary>
/// A power-up switched on while this component lives: it starts at Start and ends after duration
/// seconds of game time, or when the component is removed earlier; then the component goes.
/// </summary>
public abstract class Powerup : MonoBehaviour
{
    public float duration = 10f;

    private bool running;

    protected abstract void OnPowerupStart();

    protected abstract void OnPowerupEnd();

    private void Start()
    {
        running = true;
        OnPowerupStart();
    }

    private void Update()
    {
        duration -= Time.deltaTime;
        if (duration <= 0f)
        {
            Destroy(this);
        }
    }

    private void OnDestroy()
    {
        if (running)
        {
            running = false;
            OnPowerupEnd();
        }
    }
}
