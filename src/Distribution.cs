/// <summary>
/// How BezierCurve.GetPoints spreads its points along the curve.
/// </summary>
public enum Distribution
{
    /// <summary>Equal distances along the curve's length.</summary>
    Even
}
