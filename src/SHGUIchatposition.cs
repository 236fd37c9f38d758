/// <summary>
/// Where a chat positioner places its chat window around its own position.
/// </summary>
public enum SHGUIchatposition
{
    Center
}
