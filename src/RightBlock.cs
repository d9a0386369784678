/*
 * Moves the block right at a constant speed once a game camera first renders it; until then it
 * stays where it was placed.
 */
using UnityEngine;

public class RightBlock : MonoBehaviour
{
    private const float Speed = 1.0f;

    private Rigidbody2D _Rigid;
    private bool _IsVisible = false;

    void Awake()
    {
        this._Rigid = this.GetComponent<Rigidbody2D>();
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (this._IsVisible)
        {
            // The velocity is written again every frame, so any other horizontal force on the body
            // is replaced.
            this._Rigid.velocity = new Vector2(Speed, 0);
        }

    }

    void OnWillRenderObject()
    {
        // Scene-view and preview cameras do not count, and once the flag is set it is never
        // cleared.
        if (this._IsVisible == false && Camera.current.cameraType == CameraType.Game)
        {
            this._IsVisible = true;
        }
    }
}
