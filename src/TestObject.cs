using UnityEngine;

public class TestObject : PineGameObject
{
    public RectTransform UIImg;
    public Transform Img;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0)) {
            // The world position of the UI rect. Zeroing z puts the image on the z = 0 plane.
            Vector3 ui_pos = UIImg.position;
            ui_pos.z = 0;
            Img.position = ui_pos;
        }

        // Moves the camera diagonally at 1 unit per second on each axis.
        Camera.main.transform.position += (Vector3.right + Vector3.up) * Time.deltaTime;
    }
}
