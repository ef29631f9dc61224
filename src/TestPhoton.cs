/*
 * Holds one networked sphere's ID and moves the local one by arrow keys, sending the new position
 * to other clients.
 */
using UnityEngine;

public class TestPhoton : MonoBehaviour
{
    #region Properties

    public int ID { get; private set;}

    #endregion

	#region Initialize

	public void Initialize (int id)
	{
	    ID = id;
	}

	#endregion

    #region Update

    public void UpdateSphere ()
    {
         float moveValue = 0f;

        // GetKeyDown is true only on the frame a key is pressed, and Left wins when both are
        // pressed at once.
        if (Input.GetKeyDown (KeyCode.LeftArrow))
        {
            moveValue = -1f;
        }
        else if (Input.GetKeyDown (KeyCode.RightArrow))
        {
            moveValue = 1f;
        }

        if (moveValue != 0)
        {
            // Each press moves the sphere 20 × deltaTime; at 60 fps that is about 0.33 units.
            this.transform.position += Vector3.right * moveValue * Time.deltaTime * 20;
            // The absolute position is sent, so receivers overwrite their copy instead of adding a
            // delta.
            NetworkPhoton.Instance.ScenePhotonView.RPC ("OnPlayerUpdatePosition", PhotonTargets.Others, ID, this.transform.position);
        }
    }

    #endregion
}
