/// <summary>
/// The arena's data as the SDK's GetCompetitionDataCallback hands it over; SDKInf only names the type.
/// </summary>
public class CompetitionData
{
}

public delegate void CallBack_Void_B (bool result);
