// Stand-in for the Twitter client's response types, which the game's callbacks name and nothing fills.
namespace Twitter
{
    public class AccessTokenResponse
    {
    }

    public class RequestTokenResponse
    {
    }
}
