/// <summary>
/// Kind of virtual event: None, Local or Networked.
/// </summary>
public enum VirtualEventType
{
    None,
    Local,
    Networked
}
