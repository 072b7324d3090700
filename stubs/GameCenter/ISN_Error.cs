// Stand-in for iOS Native's ISN_Error: why a Game Center call failed.
public class ISN_Error
{
    public string Message;
}
