/*
 * Lays out the game camera and a pins "wipe" camera each frame, and reports whether a single touch
 * falls inside either the pins or the player camera's viewport. Start hides the player camera's
 * parent and caches the "GameMatchUI" object. Update then chooses the layout from the state last
 * passed to SetState, and does nothing while GlobalObjects reports a current message other than
 * Nothing. IsFindTouchHit reaches the instance through the GameObject named "Cameras".
 */
using UnityEngine;

public class CamerasScript : MonoBehaviour
{
    public Camera gameCamera;

    public Camera pinsCamera;
    public Camera playerCamera;

    PlayerInfo.State playerInfoState = PlayerInfo.State.None;
    GameObject gameMatchUIObject;

    void Start()
    {
        if (playerCamera != null)
        {
            playerCamera.transform.parent.gameObject.SetActive(false);
        }
        gameMatchUIObject = GameObject.Find("GameMatchUI");
    }

    void Update()
    {
        // nullチェック
        if (gameCamera == null || pinsCamera == null || playerCamera == null)
        {
            return;
        }

        GlobalObjects globalObjects = SceneFlow.GetGlobalObjects();

        // While such a message is current, the layout stays as it was on the last frame.
        if (globalObjects != null && globalObjects.CurrentMesage != GlobalObjects.MessageType.Nothing)
        {
            return;
        }

        // Looked up again whenever the cached reference is missing, for example when the object
        // did not exist yet in Start.
        if (gameMatchUIObject == null)
        {
            gameMatchUIObject = GameObject.Find("GameMatchUI");
        }
        if (ButtonSuport.IsTouchHit(gameMatchUIObject))
        {
            ;
        }
        else if (Input.touchCount > 0)
        {
            ;
        }

        if (playerInfoState == PlayerInfo.State.ThrowReaction)
        {
            gameCamera.rect = new Rect(0f, 0f, 1f, 1f);
            pinsCamera.gameObject.SetActive(false);
            playerCamera.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            // Viewport height is width times aspect so the wipe is square in pixels: at 1920x1080,
            // a width of 0.3 is 576 px, and a height of 0.3 × 1.777 ≈ 0.533 is also 576 px.
            float aspect = (float)Screen.width / Screen.height;
            gameCamera.rect = new Rect(0f, 0f, 1f, 1f);
            pinsCamera.rect = new Rect(0f, 0f, ConstantValues.Screen.WipeCameraWidth, ConstantValues.Screen.WipeCameraWidth * aspect);

            pinsCamera.gameObject.SetActive(true);
            playerCamera.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Normalizes the one touch to 0–1 viewport coordinates and tests it against the rects of the
    /// active pins and player cameras, edges inclusive. Any touch count other than one returns
    /// false. With the wipe above, a touch at (300, 200) on 1920x1080 becomes (0.156, 0.185) and
    /// hits.
    /// </summary>
    public bool IsTouchHit()
    {
        bool hit = false;
        Vector3 touchPos = Vector3.zero;
        if (Input.touchCount == 1)
        {
            touchPos = Input.touches[0].position;
        }
        else
        {
            return hit;
        }

        touchPos.x *= 1f / Screen.width;
        touchPos.y *= 1f / Screen.height;

        if (pinsCamera != null && pinsCamera.gameObject.activeInHierarchy)
        {
            if (pinsCamera.rect.x <= touchPos.x && touchPos.x <= pinsCamera.rect.x + pinsCamera.rect.width)
            {
                if (pinsCamera.rect.y <= touchPos.y && touchPos.y <= pinsCamera.rect.y + pinsCamera.rect.height)
                {
                    hit = true;
                }
            }
        }

        if (playerCamera != null && playerCamera.gameObject.activeInHierarchy)
        {
            if (playerCamera.rect.x <= touchPos.x && touchPos.x <= playerCamera.rect.x + playerCamera.rect.width)
            {
                if (playerCamera.rect.y <= touchPos.y && touchPos.y <= playerCamera.rect.y + playerCamera.rect.height)
                {
                    hit = true;
                }
            }
        }

        return hit;
    }

    public static bool IsFindTouchHit()
    {
        GameObject camerasObject = GameObject.Find("Cameras");
        if (camerasObject == null)
        {
            return false;
        }
        
        CamerasScript camerasScript = camerasObject.GetComponent<CamerasScript>();
        if (camerasScript == null)
        {
            return false;
        }

        return camerasScript.IsTouchHit();
    }

    /// <summary>
    /// Only the state is kept; Update reads it on the next frame.
    /// </summary>
    public void SetState(PlayerInfo.State state, Vector3 srcPlayerPosition)
    {
        playerInfoState = state;
    }
}
