/// <summary>
/// Which payload a system event carries: none, a string, one int, an int array, one vector or a
/// vector array.
/// </summary>
public enum SystemEventType
{
    NO_PAYLOAD,
    STRING,
    INT,
    INT_ARRAY,
    VECTOR,
    VECTOR_ARRAY
}
