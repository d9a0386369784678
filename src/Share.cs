/*
 * Posts a share message to Twitter through TwitterKit, and the active scene's build index picks
 * the text. OnShare builds a callback that writes the tweet at once if a session exists. If there
 * is no session, it logs in first and writes the tweet on success; a login error is only logged.
 * ShareText2 reads the score from the GameManager singleton when the property is read.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TwitterKit.Unity;


public class Share : MonoBehaviour
{

    private const string LinkUrl = @"http://game.example/download/";

    /// <summary>
    /// シェアテキスト
    /// </summary>
    private string ShareText1
    {
        get { return string.Format("これもまた無理ゲーやな\n#ジョンレノの挑戦状\n【DL】{0}", LinkUrl); }
    }
    private string ShareText2
    {
        // The score is read each time the property is read, so the text shows the score at the
        // moment of sharing.
        get { return string.Format("{0}m突破やな\n#ジョンレノの挑戦状\n【DL】{1}", Singleton<GameManager>.Instance.Score, LinkUrl); }
    }


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnShare()
    {
        System.Action<string> action = (msg) =>
        {
            // An existing session skips the login step.
            if (Twitter.Session != null)
            {
                this.ComposeTwitter(msg);
            }
            else
            {
                Twitter.LogIn(
                session =>
                {
                    this.ComposeTwitter(msg);

                },
                error =>
                {
                    Debug.Log(error.message);
                });
            }
        };

        // In scenes other than IngameManager and Result, nothing is shared.
        switch ((SceneId)SceneManager.GetActiveScene().buildIndex)
        {
            case SceneId.IngameManager:

                action(ShareText1);
                break;

            case SceneId.Result:
                action(ShareText2);
                break;

        }
    }

    private void ComposeTwitter(string message)
    {
        // All three result callbacks are empty, so success, failure and cancel are not handled.
        Twitter.Compose(Twitter.Session, null, message, new string[0],
            tweetId =>
            {
            },
            error =>
            {
            },
            () =>
            {
            });
    }
}
