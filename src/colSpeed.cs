using UnityEngine;

public class colSpeed : MonoBehaviour
{
    public Player player;

    void OnCollisionEnter2D(Collision2D collision) {
        // Any collision calls this, with no tag check, so player must be assigned.
        player.setSpeed();
    }

    // Update is called once per frame
    void Update () {
		
	}


}
