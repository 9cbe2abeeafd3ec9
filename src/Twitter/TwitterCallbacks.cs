/*
 * Callback delegates that report the success of access-token, request-token and tweet-posting
 * operations, passing a response where one applies.
 */
namespace Twitter
{
    public delegate void AccessTokenCallback(bool success, AccessTokenResponse response);

    public delegate void PostTweetCallback(bool success);

    public delegate void RequestTokenCallback(bool success, RequestTokenResponse response);
}
