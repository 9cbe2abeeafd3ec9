using System;
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Client of the highscore web service. Each request is a coroutine over WWW that reports through the
/// callbacks given; the list also goes to the events.
/// </summary>
public class BratalinAPI : AlrorioSingleton<BratalinAPI>
{
    [SerializeField]
    private string _url;

    public event Action<HighScore[]> GetHighscoresSuccess;
    public event Action<Exception> GetHighscoresFail;

    public void GetHighscores(int count, Action<HighScore[]> onSuccess, Action<Exception> onFail)
    {
        StartCoroutine(CR_Request("?action=get&count=" + count, text => new JsonSerializer<HighScore[]>().DeserializeFromString(text),
            onSuccess + GetHighscoresSuccess, onFail + GetHighscoresFail));
    }

    public void PostHighscores(HighScore highScore, Action onSuccess, Action<Exception> onFail)
    {
        string query = "?action=post&user=" + WWW.EscapeURL(highScore.User) + "&score=" + highScore.Score + "&parked=" + highScore.TimesParked;
        StartCoroutine(CR_Request(query, ReadReturnCode, code => { if (onSuccess != null) onSuccess(); }, onFail));
    }

    /// <summary>
    /// 1 to 20 letters, digits, spaces, '-' or '_'.
    /// </summary>
    public bool IsValidFieldString(string value)
    {
        return Regex.IsMatch(value, "^[A-Za-z0-9 _-]{1,20}$");
    }

    private static ServerReturnCode ReadReturnCode(string text)
    {
        ServerReturnCode code = (ServerReturnCode)Enum.Parse(typeof(ServerReturnCode), text);
        if (code >= ServerReturnCode.ErrorUnassigned)
            throw new Exception("The server answered " + code);
        return code;
    }

    /// <summary>
    /// A failed request, or an answer that can't be read, goes to onFail.
    /// </summary>
    private IEnumerator CR_Request<T>(string query, Func<string, T> read, Action<T> onSuccess, Action<Exception> onFail)
    {
        WWW www = new WWW(_url + query);
        yield return www;

        T result;
        try
        {
            if (www.error != null)
                throw new Exception(www.error);
            result = read(www.text);
        }
        catch (Exception exc)
        {
            if (onFail != null) onFail(exc);
            yield break;
        }
        if (onSuccess != null) onSuccess(result);
    }
}
