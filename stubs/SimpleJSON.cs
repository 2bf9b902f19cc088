// Stand-in for SimpleJSON's JSONNode and JSON.Parse, which no registry here serves. It keeps the
// global namespace that MainWindow uses them from, and hands the parsing on to Newtonsoft.Json:
// a text that is not JSON throws Newtonsoft's own exception.
using Newtonsoft.Json.Linq;

public class JSONNode
{
    private readonly JToken mToken;

    public JSONNode(JToken token)
    {
        mToken = token;
    }
}

public static class JSON
{
    public static JSONNode Parse(string text)
    {
        return new JSONNode(JToken.Parse(text));
    }
}
