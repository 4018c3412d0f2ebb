/*
 * Resets the camera to a fixed position at start, on game start and on return home. During play,
 * whenever it is more than 2 units from the front character, it moves toward that character's x at
 * a fixed y and z.
 */
using UnityEngine;
public class PlayerCamera : MonoBehaviour
{
    private Transform myTransform, TargetTransform;
    float speed, Offset = 2, CamDefaultY = 1.0f, CamDefaultZ = -10;
    /// <summary>
    /// The reset y is -0.5 while following uses CamDefaultY of 1, so the camera rises once it
    /// starts following.
    /// </summary>
    Vector3 CamDefaultPosition = new Vector3(0 , -0.5f, -10);
    void Awake()
    {
        myTransform = transform;
        GameManager.OnStartGame += Reset;
        GameManager.OnGameToHome += Reset;
    }
    void Start()
    {
        Reset();
    }

    void Reset() {
        myTransform.position = CamDefaultPosition;
    }
    void Update()
    {
        if (!GameManager.StartGame)
            return;

        PlayerObject CurrentFront = StageManager.Inst.GetCurrentFrontCharacter();
        if (CurrentFront == null)
            return;
        TargetTransform = CurrentFront.myTransform;
        // The distance includes y, so a vertical gap alone can trigger movement.
        float DistanceCurrent = Vector2.Distance(myTransform.position, TargetTransform.position);
        if (DistanceCurrent > Offset)
        {
            // Speed grows with distance: 5 units away gives 20 units/s, so the camera closes
            // faster the further behind it is.
            speed = DistanceCurrent > Offset ? DistanceCurrent * 4 : 1.0f;
            Vector3 move = new Vector3(TargetTransform.position.x, CamDefaultY, CamDefaultZ);
            myTransform.position = Vector3.MoveTowards(myTransform.position, move, Time.deltaTime * speed);
        }
    }
}
