/// <summary>
/// Chooses whether a dialogue trigger needs a key press or fires on entry.
/// </summary>
public enum DialogTriggerType
{
    MANUAL,
    AUTOMATIC
};
