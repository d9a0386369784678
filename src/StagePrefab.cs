/*
 * Holds the placement data for one spawned stage and destroys the stage once the player is 5 units
 * past its right end. SetPos places the stage and sets that end to x plus WidthBlockNum times
 * StageManager.Width; for example, 20 blocks at x 10 end at 20. StageManager sets IndexList and
 * Sorting so that Continue can rebuild the stages in order.
 */
using UnityEngine;

public class StagePrefab : MonoBehaviour {

    public int IndexList { get; set; }
    public int Sorting { get; set; }
    [SerializeField]
    public int WidthBlockNum;

    private Transform _Player;

    private float _EndPos;
    public float EndPos { get { return this._EndPos; } }

    // Use this for initialization
    void Start ()
    {
        // プレイヤー取得
        this._Player = GameObject.FindWithTag(Tag.Player).transform;
	}

	// Update is called once per frame
	void Update ()
    {
        // Until SetPos runs, _EndPos is 0, so the stage is destroyed once the player reaches x 5.
        if (this._Player.position.x >= this._EndPos + 5f)
        {
            // 自身をデストロイ
            Destroy(this.gameObject);
        }
	}

    public void SetPos(Vector2 pos)
    {
        this.transform.position = pos;
        this._EndPos = pos.x + WidthBlockNum * StageManager.Width;

    }
}
