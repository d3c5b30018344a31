/*
 * Places a camera relative to the player's car and blends it between preset viewpoints.
 * ChangeCamera advances the saved camera index and raises a flag. The next FixedUpdate records the
 * camera's current offset, rotation and field of view as the start of a blend toward the new
 * preset, and restarts the blend at 0. SetCameraProperties, called from LateUpdate while following
 * and while the final screen is hidden, advances the blend over 0.6 seconds and applies the
 * interpolated offset, rotation and field of view.
 */
using UnityEngine;

public class CameraBehaviour :MonoBehaviour
{
    public bool followPlayerHorizontal;
    public bool followPlayer;
    
    private MKGlowSystem.MKGlow mkGlow;
    
    private float fieldOfViewOutside = 60f;
    private float fieldOfViewInside = 80f;

    private float fieldOfViewStart;
    private float fieldOfViewFinish;

    private Vector3 positionStart;
    private Vector3 positionFinish;

    private Quaternion rotationStart;
    private Quaternion rotationFinish;

    /// <summary>
    /// Indexed by PlayerPrefsManager.PlayerCameraIndex. offsetRotation is read with the same index,
    /// so it needs at least as many entries as offsetPosition, whose length sets the wrap point.
    /// </summary>
    public Vector3[] offsetPosition = new Vector3[2];
    public Vector3[] offsetRotation = new Vector3[2];
    private Vector3 playerPositionLastFrame;

    private float timeChangeCamera = 0.6f;    
    /// <summary>
    /// Blend progress from 0 to 1; it starts at 1, so no blend runs until a change is requested.
    /// </summary>
    private float timeChangeCameraFlag = 1.0f;
    private bool changingCamera;

    private Camera myCamera;
    private Transform playerTransform;
    private Transform myTransform;
    private PlayerControl playerControl;
    private Transform carBodyworkTransform;

    // Use this for initialization
    private void Awake()
    {
        mkGlow = gameObject.GetComponent<MKGlowSystem.MKGlow>();
    }
    void Start()
    {
        myCamera = gameObject.GetComponent<Camera>();
        myTransform = gameObject.GetComponent<Transform>();
        playerTransform = GameObject.Find("ObjectPlayer").GetComponent<Transform>();

        playerControl = playerTransform.gameObject.GetComponent<PlayerControl>();
        carBodyworkTransform = playerControl.BodyworkObject.GetComponent<Transform>();
    }
    // Update is called once per frame
    void LateUpdate()
    {
        if (followPlayer == true)
        {
            if (UIFinalManager.IsShown == false)
            {
                SetCameraProperties(false);
            }
        }
    }

    void FixedUpdate()
    {
        if (changingCamera == true)
        {
            // Clearing the flag first means each ChangeCamera call resets the targets only once.
            changingCamera = false;
            ResetCameraTargets();
            timeChangeCameraFlag = 0.0f;
        }
    }

    public void SetCameraProperties(bool _applyAutomatically)
    {
        if (timeChangeCameraFlag < 1.0f)
        {
            // Example: at 60 frames per second each frame adds about 0.028, reaching 1 after about
            // 0.6 seconds, where it is clamped.
            timeChangeCameraFlag += Time.deltaTime / timeChangeCamera;
            if (timeChangeCameraFlag > 1.0f)
            {
                timeChangeCameraFlag = 1.0f;
            }
        }
        if (_applyAutomatically == true)
        {
            // Passing true snaps straight to the current preset instead of blending.
            ResetCameraTargets();
            timeChangeCameraFlag = 1.0f; //jump to new position and rotation
        }
        Vector3 position = CalculateCameraPosition();
        Quaternion rotation = CalculateCameraRotation();
        float fieldOfView = CalculateFieldOfView();

        myTransform.position = position;
        myTransform.localRotation = rotation;
        myCamera.fieldOfView = fieldOfView;

        // Stored so ResetCameraTargets can correct for the player's movement since the camera was
        // last placed.
        playerPositionLastFrame = playerTransform.position;
    }

    Quaternion CalculateCameraRotation()
    {
        Quaternion rotation = Quaternion.Lerp(rotationStart, rotationFinish, timeChangeCameraFlag);
        return rotation;
    }

    Vector3 CalculateCameraPosition()
    {
        Vector3 position = Vector3.zero;

        position = Vector3.Lerp(positionStart, positionFinish, timeChangeCameraFlag);
        // The blended value is an offset, so the camera keeps travelling with the player during a
        // blend.
        position += playerTransform.position;

        return position;
    }

    float CalculateFieldOfView()
    {
        float fieldOfView = Mathf.Lerp(fieldOfViewStart, fieldOfViewFinish, timeChangeCameraFlag);
        return fieldOfView;
    }

    void ResetCameraTargets()
    {
        fieldOfViewStart = myCamera.fieldOfView;

        // Index 0 uses the wider 80-degree view; every other index uses 60.
        if (PlayerPrefsManager.PlayerCameraIndex == 0)
        {
            fieldOfViewFinish = fieldOfViewInside;
        }
        else
        {
            fieldOfViewFinish = fieldOfViewOutside;
        }

        float posX = 0;
        float posY = 0;
        float posZ = 0;

        // The start offset is the camera's current position relative to the player, so the blend
        // begins exactly where the camera is.
        posX = myTransform.position.x - playerTransform.position.x;
        posY = myTransform.position.y - playerTransform.position.y;

        if (playerTransform.position.z > myTransform.position.z)
        {
            posZ = Mathf.Abs(playerTransform.position.z - myTransform.position.z);
            posZ = -posZ;
        }
        else if (myTransform.position.z > playerTransform.position.z)
        {
            posZ = Mathf.Abs(myTransform.position.z - playerTransform.position.z);
        }

        // The camera was last placed from the player's previous position, so adding the player's z
        // movement since then restores that offset. Example: with an offset of -5 and the player 2
        // units further on, the raw gap is -7 and the start becomes -5.
        float posZAdjust = playerTransform.position.z - playerPositionLastFrame.z;
        posZ += posZAdjust;

        positionStart = new Vector3(posX, posY, posZ);
        positionFinish = offsetPosition[PlayerPrefsManager.PlayerCameraIndex];

        rotationStart = myTransform.rotation;
        rotationFinish = Quaternion.Euler(offsetRotation[PlayerPrefsManager.PlayerCameraIndex]);
    }

    public void ChangeCamera()
    {
        // Wraps to 0 after the last entry of offsetPosition.
        if ((PlayerPrefsManager.PlayerCameraIndex + 1) >= offsetPosition.Length)
        {
            PlayerPrefsManager.PlayerCameraIndex = 0;
        }
        else
        {
            PlayerPrefsManager.PlayerCameraIndex += 1;
        }
        changingCamera = true;
    }
}
