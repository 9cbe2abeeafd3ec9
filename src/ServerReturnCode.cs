/// <summary>
/// Server result codes: success with data, success without data, or an unassigned error (100).
/// </summary>
public enum ServerReturnCode
{
    Success = 0,
    SuccessNoData = 1,
    ErrorUnassigned = 100
}
