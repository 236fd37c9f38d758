/*
 * On Start, enables or disables this object's Light from the current quality level and sets the
 * global shadow distance to that level's factor times ShadowDistance, e.g. 0.5 × 60 = 30.
 */
using UnityEngine;
using Assets.Scripts;
using Assets.Scripts.SHQualitySettings;

public class SetShadowDistance : MonoBehaviour
{
  public Light BackupLight;
  public float ShadowDistance = 60;

  private void Start()
  {
    DirectionalLightsQuality directionalLights = SHGame.Instance.QualityLevel.DirectionalLights;
    this.GetComponent<Light>().enabled = directionalLights.Enabled;
    QualitySettings.shadowDistance = directionalLights.ShadowDistanceFactor * this.ShadowDistance;
  }
}
