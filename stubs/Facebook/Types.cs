// Stand-in for the Facebook SDK's Facebook.Unity types that the SDK files in src/Facebook name (the SDK is not
// here); no src/ caller uses their members. Nobody is signed in, so no AccessToken is ever made.
namespace Facebook.Unity
{
    public class AccessToken
    {
    }

    public class ResultContainer
    {
    }

    public interface IFacebookCallbackHandler
    {
    }

    public interface IFacebookResultHandler
    {
    }
}
