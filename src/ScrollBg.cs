/*
 * Scrolls the texture of a RawImage sideways while the main camera's AutoTrace reports IsTrace. It
 * moves uvRect.x by _SpeedRate per second.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollBg : MonoBehaviour
{
    [SerializeField]
    private float _SpeedRate;

    private RawImage _Image;
    private AutoTrace _AutoTrace;

    void Awake()
    {
        this._Image = this.GetComponent<RawImage>();
        // A main camera with an AutoTrace component must exist when Awake runs.
        this._AutoTrace = Camera.main.GetComponent<AutoTrace>();
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (this._AutoTrace.IsTrace)
        {
            var rect = this._Image.uvRect;
            // For example, with a rate of 0.1 at 60 frames per second, the offset grows by about
            // 0.0017 each frame.
            rect.x += Time.deltaTime * this._SpeedRate;
            this._Image.uvRect = rect;
        }
    }
}
