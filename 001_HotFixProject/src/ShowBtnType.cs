/// <summary>
/// Two button kinds, Bag and Task, valued 0 and 1.
/// </summary>
public enum ShowBtnType
{
    Bag,
    Task,
}
