#if UNITY_EDITOR
/// <summary>
/// represents a switch between on and off
/// </summary>
public enum SwitchType
{
    On,
    Off
}
#endif
