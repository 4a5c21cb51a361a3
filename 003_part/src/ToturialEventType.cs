/// <summary>
/// Tutorial steps as saved in PlayerPrefs; a stored default of 1 means the first step.
/// </summary>
public enum ToturialEventType
{
    FirstToturial = 1,
    SecondToturial = 2,
}
