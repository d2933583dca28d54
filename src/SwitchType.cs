/// <summary>
/// represents a switch between on and off
/// </summary>
public enum SwitchType
{
    On,
    Off
}
